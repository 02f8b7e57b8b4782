/*
 * Turns a deserialized CFDI 3.2 or 3.3 comprobante into a CLS_gMaestraInfo header record plus
 * static lists of transferred and withheld taxes, payment-complement data and foreign-trade data.
 * Callers first load ActualDataSet with a CFDI table whose first row holds FechaTimbrado,
 * FechaFacturacion and uuid, and may preset GralConfig and AgrupacionesList to avoid lookups.
 * GetXMLInfo and GetXMLInfo3_3 rebuild the tax, payment and foreign-trade lists, and fill the
 * caller's CLS_BitacoraInfo in their finally blocks. The SetRetencionesLocales33,
 * SetTrasladosLocales33 and SetTrasladosLocales32 methods append implocal taxes to those lists, so
 * they run afterwards. The Get methods return the lists, which every instance shares.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.ComercioExterior;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.Pagos;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using cfdv3_2 = LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2;
using cfdv3_3 = LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_3;
using LORVAVEX.PROCNASA.GLOBAL;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer
{
  /// <summary>
  /// The static list fields below are shared by every instance, so each import replaces what any
  /// other instance would read through the Get methods; the instance fields hold only per-object
  /// configuration and the bitácora helpers. ActualDataSet, ConnectionString, GetMonthName,
  /// GetComprobanteOrigen, GetComprobanteOrigen3_3, IsWebImporting and gUsuario are used but not
  /// declared here, so they come from CLS_IoXMLBAL or its ancestors.
  /// </summary>
  public class CLS_IoXML_BAL : CLS_IoXMLBAL
  {
    /// <summary>
    /// Header transferred-tax rows, replaced by a new list on each GetXMLInfo or GetXMLInfo3_3 call
    /// and appended to by SetTrasladosLocales33 and SetTrasladosLocales32.
    /// </summary>
    private static List<CLS_ImpuestosTrasladosInfo> _impuestosTrasladados;
    /// <summary>
    /// Header withheld-tax rows, replaced on each GetXMLInfo call and appended to by
    /// SetRetencionesLocales33; a SetRetencionesLocales33 call before any GetXMLInfo call meets a
    /// null list unless a caller assigned one through the setter.
    /// </summary>
    private static List<CLS_ImpuestosRetencionesInfo> _impuestosRetenidos;
    /// <summary>
    /// Pago entries from the payment complement; only GetXMLInfo3_3 fills it, while the 3.2
    /// overload leaves it as a new empty list.
    /// </summary>
    private static List<CLS_PagoSATInfo> _pagos;
    private static List<CLS_DoctoRelacionadoSATInfo> _doctosRelacionados;
    /// <summary>
    /// ImpuestosP groups from every Pago of the last 3.3 import, flattened in document order the
    /// same way DoctosRelacionados is.
    /// </summary>
    private static List<CLS_ImpuestosSATInfo> _impuestosPago;
    private static List<CLS_RetencionSATInfo> _retencionesPago;
    private static List<CLS_TrasladoSATInfo> _trasladosPago;
    private static List<CLS_gCFDIRelacionado_SATInfo> _gCFDIRelacionados;
    private static List<CLS_MercanciaSATInfo> _comercioExteriorMercancia;
    /// <summary>
    /// Public static field holding the foreign-trade object being built; after a call it refers to
    /// the last cce11:ComercioExterior element read, and it keeps its value from an earlier call
    /// when the new comprobante has no such element.
    /// </summary>
    public static CLS_ComercioExteriorSATInfo ComercioExterior;
    /// <summary>
    /// One entry per cce11:ComercioExterior element of the last comprobante; empty when there is
    /// none or when the complement list is null or empty.
    /// </summary>
    private static List<CLS_ComercioExteriorSATInfo> _comercioExteriorList;
    /// <summary>
    /// When set, used as the general configuration for TipoFecha; when null, each GetXMLInfo call
    /// fetches it through CLS_GeneralConfig_BAL with the base ConnectionString and does not store
    /// the result here, so the fetch repeats on every call.
    /// </summary>
    private CLS_GeneralConfig_Info _generalConfig;
    /// <summary>
    /// When set, groupings are searched in this list in memory and a miss leaves AgrupacionId as
    /// the caller passed it; when null, GetAgrupacionSinClasificar is called once per comprobante.
    /// </summary>
    private List<CLS_AgrupacionesInfo> _agrupacionesList;

    public static List<CLS_ImpuestosTrasladosInfo> ImpuestosTrasladados
    {
      get { return _impuestosTrasladados; }
      set { _impuestosTrasladados = value; }
    }

    public static List<CLS_ImpuestosRetencionesInfo> ImpuestosRetenidos
    {
      get { return _impuestosRetenidos; }
      set { _impuestosRetenidos = value; }
    }

    public static List<CLS_PagoSATInfo> Pagos
    {
      get { return _pagos; }
      set { _pagos = value; }
    }

    public static List<CLS_DoctoRelacionadoSATInfo> DoctosRelacionados
    {
      get { return _doctosRelacionados; }
      set { _doctosRelacionados = value; }
    }

    public static List<CLS_ImpuestosSATInfo> ImpuestosPago
    {
      get { return _impuestosPago; }
      set { _impuestosPago = value; }
    }

    public static List<CLS_RetencionSATInfo> RetencionesPago
    {
      get { return _retencionesPago; }
      set { _retencionesPago = value; }
    }

    public static List<CLS_TrasladoSATInfo> TrasladosPago
    {
      get { return _trasladosPago; }
      set { _trasladosPago = value; }
    }

    public static List<CLS_gCFDIRelacionado_SATInfo> gCFDIRelacionados
    {
      get { return _gCFDIRelacionados; }
      set { _gCFDIRelacionados = value; }
    }

    public static List<CLS_MercanciaSATInfo> ComercioExteriorMercancia
    {
      get { return _comercioExteriorMercancia; }
      set { _comercioExteriorMercancia = value; }
    }

    public static List<CLS_ComercioExteriorSATInfo> ComercioExteriorList
    {
      get { return _comercioExteriorList; }
      set { _comercioExteriorList = value; }
    }

    public CLS_GeneralConfig_Info GralConfig
    {
      get { return _generalConfig; }
      set { _generalConfig = value; }
    }

    public List<CLS_AgrupacionesInfo> AgrupacionesList
    {
      get { return _agrupacionesList; }
      set { _agrupacionesList = value; }
    }

    /// <summary>
    /// Replaced by a fresh object for each local transferred-tax row in SetTrasladosLocales33
    /// before being saved through _bitacora.
    /// </summary>
    private CLS_BitacoraInfo _bitacoraInfo = new CLS_BitacoraInfo();

    /// <summary>
    /// Log writer bound to CONFIG.CONN_STRING_BOOK rather than to the instance's ConnectionString;
    /// SetTrasladosLocales33 is the only method here that saves through it.
    /// </summary>
    private CLS_Bitacora_BAL _bitacora = new CLS_Bitacora_BAL()
                                        {
                                          ConnectionString = PROCNASA.GLOBAL.CONFIG.CONN_STRING_BOOK
                                        };

    public CLS_IoXML_BAL()
    {
    }

    /// <summary>
    /// Deserializes the file with cfdv3_2.Comprobante.LoadFromFile whatever version it holds, then
    /// delegates to the 3.2 overload with a fresh CLS_gMaestraInfo. BitacoraInfo is handed on by
    /// value, so the fields filled there reach the caller's object, but a null reference stays null
    /// for the caller even though the overload then logs into a new object of its own.
    /// </summary>
    public CLS_gMaestraInfo GetXMLInfo(String FilePath, ref CLS_BitacoraInfo BitacoraInfo)
    {
      var _gMaestraInfo = new CLS_gMaestraInfo();
      cfdv3_2.Comprobante comprobante = cfdv3_2.Comprobante.LoadFromFile(FilePath);
      return GetXMLInfo(_gMaestraInfo, comprobante, BitacoraInfo);
    }

    /// <summary>
    /// Fills gMaestraInfo from a 3.2 comprobante and rebuilds the static tax, payment and
    /// foreign-trade lists. Stamp date, invoice date and uuid come from row 0 of ActualDataSet's
    /// CFDI table, not from the comprobante. Any failure is copied into BitacoraInfo and rethrown,
    /// and the finally block then stamps file name, origin, user and event on BitacoraInfo whether
    /// or not parsing succeeded.
    /// </summary>
    public CLS_gMaestraInfo GetXMLInfo(CLS_gMaestraInfo gMaestraInfo, cfdv3_2.Comprobante comprobante, CLS_BitacoraInfo BitacoraInfo)
    {
      if (BitacoraInfo == null)
      {
        BitacoraInfo = new CLS_BitacoraInfo();
      }

      var GralConfigBAL = new CLS_GeneralConfig_BAL()
      {
        ConnectionString = base.ConnectionString,
      };
      // GralConfigBAL is built on every call but queried only when GralConfig is null.
      CLS_GeneralConfig_Info generalConfig = GralConfig != null ? GralConfig : GralConfigBAL.GetGeneralConfigInfo();

      try
      {
        // A null comprobante throws here; the catch records the message in BitacoraInfo and the
        // finally block still runs, logging a file name built from whatever uuid gMaestraInfo
        // already held.
        if (comprobante == null)
          throw (new Exception("XML sin atributos o etiquetas. Imposible procesar."));

        // A missing serie becomes an empty string and is written back into the comprobante object
        // itself, so the caller's instance changes too.
        comprobante.serie = comprobante.serie == null ? string.Empty : comprobante.serie;
        gMaestraInfo.VersionCFDI = comprobante.version;
        // The enum name is lowercased, so an enum member named Ingreso yields "ingreso"; the 3.3
        // overload goes through getTipoComprobante instead, and because the grouping lookup
        // compares TipoComprobante exactly, AgrupacionesList must hold the form each version
        // produces.
        gMaestraInfo.TipoComprobante = comprobante.tipoDeComprobante.ToString().ToLower();
        gMaestraInfo.Serie = comprobante.serie;
        gMaestraInfo.Folio = comprobante.folio;
        // DateTime.Parse throws FormatException when the row's FechaTimbrado is empty or
        // unreadable, Rows[0] throws when the table has no rows, and a missing CFDI table leaves
        // Tables["CFDI"] null; all of these end in the catch block.
        DateTime OfflineTimbrado = DateTime.Parse(ActualDataSet.Tables["CFDI"].Rows[0]["FechaTimbrado"].ToString());
        if (!string.IsNullOrEmpty(OfflineTimbrado.ToString("yyyy-MM-ddTHH:mm:ss")))
        {
          // DateTime keeps the clock time written in the text, the issuer's local time, whatever
          // the machine's time zone. Example: "2017-01-31T20:00:00" stays on January 31.
          gMaestraInfo.FechaTimbrado = DateTimeOffset.Parse(ActualDataSet.Tables["CFDI"].Rows[0]["FechaTimbrado"].ToString()).DateTime;
        }
        else
        {
          gMaestraInfo.FechaTimbrado = DateTime.Parse(ActualDataSet.Tables["CFDI"].Rows[0]["FechaTimbrado"].ToString());
        }
        // The invoice date goes through the same parsing steps as the stamp date above, from the
        // FechaFacturacion column of the same row.
        DateTime OfflineFacturacion = DateTime.Parse(ActualDataSet.Tables["CFDI"].Rows[0]["FechaFacturacion"].ToString());
        if (!string.IsNullOrEmpty(OfflineFacturacion.ToString("yyyy-MM-ddTHH:mm:ss")))
        {
          gMaestraInfo.FechaFacturacion = DateTimeOffset.Parse(ActualDataSet.Tables["CFDI"].Rows[0]["FechaFacturacion"].ToString()).DateTime;
        }
        else
        {
          gMaestraInfo.FechaFacturacion = DateTime.Parse(ActualDataSet.Tables["CFDI"].Rows[0]["FechaFacturacion"].ToString());
        }
        gMaestraInfo.RFCEmisor = comprobante.Emisor.rfc;
        gMaestraInfo.RFCReceptor = comprobante.Receptor.rfc;
        gMaestraInfo.Subtotal = Convert.ToDouble(comprobante.subTotal);
        gMaestraInfo.Total = Convert.ToDouble(comprobante.total);
        gMaestraInfo.Descuento = Convert.ToDouble(comprobante.descuento);
        // uuid is taken from the data set, so the log file name built in finally depends on
        // ActualDataSet rather than on anything inside the comprobante.
        gMaestraInfo.uuid = ActualDataSet.Tables["CFDI"].Rows[0]["uuid"].ToString();
        // Iva starts at 0 and adds the importe of every IVA transfer; transfers of IVA 160.00,
        // IEPS 30.00 and IVA 16.00 give Iva = 176.00, and with no transfers it stays 0.
        gMaestraInfo.Iva = 0;

        if (comprobante.Impuestos.Traslados.Count > 0)
        {
          foreach (cfdv3_2.ComprobanteImpuestosTraslado impuesto in comprobante.Impuestos.Traslados)
          {
            if (impuesto.impuesto == cfdv3_2.ComprobanteImpuestosTrasladoImpuesto.IVA)
            {
              gMaestraInfo.Iva += Convert.ToDouble(impuesto.importe);
            }
          }
        }

        var FechaComprobante = default(DateTime);
        // A TipoFecha of "Generación", or an empty TipoFecha, picks the stamp date. Any other
        // value picks the invoice date. Year and month are those of the date as written, so an
        // invoice stamped 2017-01-31T20:00:00 is filed under January 2017.
        FechaComprobante = string.Equals(generalConfig.TipoFecha, "Generación")
                           ? Convert.ToDateTime(gMaestraInfo.FechaTimbrado)
                           : string.IsNullOrEmpty(generalConfig.TipoFecha)
                             ? Convert.ToDateTime(gMaestraInfo.FechaTimbrado)
                             : gMaestraInfo.FechaFacturacion;

        // The party names are copied as they are, so a null nombre stays null, unlike Moneda and
        // the payment fields below that are turned into empty strings.
        gMaestraInfo.RazonSocialEmisor = comprobante.Emisor.nombre;
        gMaestraInfo.RazonSocialReceptor = comprobante.Receptor.nombre;
        gMaestraInfo.Año = FechaComprobante.Year;
        gMaestraInfo.Mes = GetMonthName(FechaComprobante);
        gMaestraInfo.Moneda = !string.IsNullOrEmpty(comprobante.Moneda) ? comprobante.Moneda : string.Empty;
        // TipoDeCambio defaults to 1.0 and changes only when TipoCambio parses as a double in the
        // current culture: "PESO" is first rewritten to "1" in the comprobante itself, "19.50"
        // gives 19.5 under a culture with a dot decimal separator, and text such as "MXN" leaves
        // 1.0.
        gMaestraInfo.TipoDeCambio = 1.0;

        if (!string.IsNullOrEmpty(comprobante.TipoCambio))
        {
          if (comprobante.TipoCambio == "PESO")
          {
            comprobante.TipoCambio = "1";
          }

          double TipoCambioConversion;
          if (double.TryParse(comprobante.TipoCambio, out TipoCambioConversion))
          {
            gMaestraInfo.TipoDeCambio = Convert.ToDouble(comprobante.TipoCambio);
          }
        }
        // FormaDePago, MetodoDePago and LugarExpedicion are stored as an empty string whenever the
        // attribute is null or empty.
        gMaestraInfo.FormaDePago = !string.IsNullOrEmpty(comprobante.formaDePago)
          ? comprobante.formaDePago
          : string.Empty;
        gMaestraInfo.MetodoDePago = !string.IsNullOrEmpty(comprobante.metodoDePago)
          ? comprobante.metodoDePago
          : string.Empty;
        gMaestraInfo.LugarExpedicion = !string.IsNullOrEmpty(comprobante.LugarExpedicion)
          ? comprobante.LugarExpedicion
          : string.Empty;
        // Origen feeds both the grouping lookup below and the bitácora Origen in finally, where an
        // empty value is logged as Desconocido.
        gMaestraInfo.Origen = GetComprobanteOrigen(comprobante);

        #region Obtener ID de agrupacion por origen

        // With a preloaded list, the first grouping that matches all three conditions of the
        // predicate is used; no match leaves AgrupacionId unchanged.
        if (AgrupacionesList != null)
        {
          CLS_AgrupacionesInfo _Agrupacion =
            AgrupacionesList.Find(
              a => a.Origen == gMaestraInfo.Origen && a.TipoComprobante == gMaestraInfo.TipoComprobante && a.Nombre == StringResources.a(87619301));
          if (_Agrupacion != null)
          {
            gMaestraInfo.AgrupacionId = _Agrupacion.Id;
          }
        }
        else
        {
          // Without a list, the grouping returned by GetAgrupacionSinClasificar for this Origen
          // and TipoComprobante is fetched on every call and its Id is read from the result.
          var Agrupaciones = new CLS_AgrupacionesSAT_BAL();
          gMaestraInfo.AgrupacionId = Agrupaciones.GetAgrupacionSinClasificar(gMaestraInfo.Origen, gMaestraInfo.TipoComprobante).Id;
        }

        #endregion Obtener ID de agrupacion por origen

        gMaestraInfo.IsValid = true;

        #region Impuestos Trasladados

        // New list objects are assigned, so a list obtained from an earlier Get call keeps the
        // previous comprobante's rows and is not cleared.
        ImpuestosTrasladados = new List<CLS_ImpuestosTrasladosInfo>();
        ImpuestosRetenidos = new List<CLS_ImpuestosRetencionesInfo>();
        #endregion

        #region Impuestos Retenidos y trasladados

        // One CLS_ImpuestosTrasladosInfo per transfer, in document order, labelled with the tax
        // enum's name and with Id and IdComprobante set to 0.
        for (int i = 0; i < comprobante.Impuestos.Traslados.Count; i++)
        {
          var impuesto = comprobante.Impuestos.Traslados[i].impuesto;
          var impuestoEtiqueta = impuesto.ToString();
          // Values go through ToString and Parse, and both steps use the current culture.
          float tasa = float.Parse(comprobante.Impuestos.Traslados[i].tasa.ToString());
          double importe = double.Parse(comprobante.Impuestos.Traslados[i].importe.ToString());

          var ImpuestosTrasladado = new CLS_ImpuestosTrasladosInfo();
          {
            ImpuestosTrasladado.Id = 0;
            ImpuestosTrasladado.IdComprobante = 0;
            ImpuestosTrasladado.impuesto = impuestoEtiqueta;
            ImpuestosTrasladado.tasa = tasa;
            ImpuestosTrasladado.importe = importe;
          }
          ImpuestosTrasladados.Add(ImpuestosTrasladado);
        }

        // Withholding rows in 3.2 carry only the enum name and the importe, with no rate.
        for (int i = 0; i < comprobante.Impuestos.Retenciones.Count; i++)
        {
          var impuesto = comprobante.Impuestos.Retenciones[i].impuesto;
          var impuestoEtiqueta = impuesto.ToString();
          double importe = double.Parse(comprobante.Impuestos.Retenciones[i].importe.ToString());

          var ImpuestosRetenido = new CLS_ImpuestosRetencionesInfo();
          {
            ImpuestosRetenido.Id = 0;
            ImpuestosRetenido.IdComprobante = 0;
            ImpuestosRetenido.impuesto = impuestoEtiqueta;
            ImpuestosRetenido.importe = importe;
          }
          ImpuestosRetenidos.Add(ImpuestosRetenido);
        }

        #endregion

        // Version 3.2 reads no payment complement; Pagos, DoctosRelacionados and ImpuestosPago are
        // only reset to empty lists.
        Pagos = new List<CLS_PagoSATInfo>();
        DoctosRelacionados = new List<CLS_DoctoRelacionadoSATInfo>();
        ImpuestosPago = new List<CLS_ImpuestosSATInfo>();

        #region Comercio Exterior

        // Only complement elements whose qualified name is exactly cce11:ComercioExterior are
        // read, so the same element under another prefix is skipped; each match creates a new
        // ComercioExterior object and resets the static ComercioExteriorMercancia list to empty.
        ComercioExteriorList = new List<CLS_ComercioExteriorSATInfo>();
        // A null or empty Any list skips the whole section and leaves ComercioExteriorList as the
        // new empty list.
        if (comprobante.Complemento.Any != null && comprobante.Complemento.Any.Count > 0)
        {
          foreach (XmlElement element in comprobante.Complemento.Any)
          {
            if (element.Name == "cce11:ComercioExterior")
            {
              ComercioExteriorMercancia = new List<CLS_MercanciaSATInfo>();
              ComercioExterior = new CLS_ComercioExteriorSATInfo();

              // Attribute names are lowercased before matching, so CertificadoOrigen and
              // certificadoorigen hit the same case, and unknown attributes are ignored.
              // Convert.ToInt32 and Convert.ToDecimal use the current culture and throw on
              // unusable text, for example "1.5" for an integer field, which sends the whole
              // import to the catch block.
              foreach (XmlAttribute element_atrib in element.Attributes)
              {
                switch (element_atrib.Name.ToLower())
                {
                  case "certificadoorigen":
                    ComercioExterior.CertificadoOrigen = Convert.ToInt32(element_atrib.Value);
                    break;
                  case "clavedepedimento":
                    ComercioExterior.ClaveDePedimento = element_atrib.Value;
                    break;
                  case "incoterm":
                    ComercioExterior.Incoterm = element_atrib.Value;
                    break;
                  case "motivotraslado":
                    ComercioExterior.MotivoTraslado = element_atrib.Value;
                    break;
                  case "numcertificadoorigen":
                    ComercioExterior.NumCertificadoOrigen = element_atrib.Value;
                    break;
                  case "numeroexportadorconfiable":
                    ComercioExterior.NumeroExportadorConfiable = element_atrib.Value;
                    break;
                  case "subdivision":
                    ComercioExterior.Subdivision = Convert.ToInt32(element_atrib.Value);
                    break;
                  case "tipocambiousd":
                    ComercioExterior.TipoCambioUSD = Convert.ToDecimal(element_atrib.Value);
                    break;
                  case "tipooperacion":
                    ComercioExterior.TipoOperacion = element_atrib.Value;
                    break;
                  case "totalusd":
                    ComercioExterior.TotalUSD = Convert.ToDecimal(element_atrib.Value);
                    break;
                  case "version":
                    ComercioExterior.Version = element_atrib.Value;
                    break;
                  case "observaciones":
                    ComercioExterior.Observaciones = element_atrib.Value;
                    break;
                }
              }

              #region Emisor
              // GetElementsByTagName searches all descendants by qualified name, while the
              // Domicilio check below looks only at direct children. A new CLS_EmisorSATInfo is
              // built per Emisor element and attached to ComercioExterior from inside the
              // Domicilio attribute loop, so with several Emisor elements the last one that has
              // Domicilio attributes is the one kept.
              XmlNodeList Emisor = element.GetElementsByTagName("cce11:Emisor");
              foreach (XmlElement element_node in Emisor)
              {
                CLS_EmisorSATInfo ComercioExteriorEmisor = new CLS_EmisorSATInfo();
                foreach (XmlAttribute element_atrib in element_node.Attributes)
                {
                  switch (element_atrib.Name.ToLower())
                  {
                    case "curp":
                      ComercioExteriorEmisor.Curp = element_atrib.Value;
                      break;
                  }
                }
                foreach (XmlNode element_child_node in element_node.ChildNodes)
                {
                  if (element_child_node.Name == "cce11:Domicilio")
                  {
                    foreach (XmlAttribute element_atrib in element_child_node.Attributes)
                    {
                      switch (element_atrib.Name.ToLower())
                      {
                        case "calle":
                          ComercioExteriorEmisor.Domicilio.Calle = element_atrib.Value;
                          break;
                        case "numeroexterior":
                          ComercioExteriorEmisor.Domicilio.NumeroExterior = element_atrib.Value;
                          break;
                        case "numerointerior":
                          ComercioExteriorEmisor.Domicilio.NumeroInterior = element_atrib.Value;
                          break;
                        case "colonia":
                          ComercioExteriorEmisor.Domicilio.Colonia = element_atrib.Value;
                          break;
                        case "localidad":
                          ComercioExteriorEmisor.Domicilio.Localidad = element_atrib.Value;
                          break;
                        case "referencia":
                          ComercioExteriorEmisor.Domicilio.Referencia = element_atrib.Value;
                          break;
                        case "municipio":
                          ComercioExteriorEmisor.Domicilio.Municipio = element_atrib.Value;
                          break;
                        case "estado":
                          ComercioExteriorEmisor.Domicilio.Estado = element_atrib.Value;
                          break;
                        case "pais":
                          ComercioExteriorEmisor.Domicilio.Pais = element_atrib.Value;
                          break;
                        case "codigopostal":
                          ComercioExteriorEmisor.Domicilio.CodigoPostal = element_atrib.Value;
                          break;
                      }

                      if (ComercioExteriorEmisor != null)
                      {
                        ComercioExterior.Emisor = ComercioExteriorEmisor;
                      }
                    }
                  }
                }
              }
              #endregion

              #region Propietario
              foreach (XmlNode element_node in element.GetElementsByTagName("cce11:Propietario"))
              {
                CLS_PropietarioSATInfo ComercioExteriorPropietario = new CLS_PropietarioSATInfo();
                foreach (XmlAttribute element_atrib in element_node.Attributes)
                {
                  switch (element_atrib.Name.ToLower())
                  {
                    case "numregidtrib":
                      ComercioExteriorPropietario.NumRegIdTrib = element_atrib.Value;
                      break;
                    case "residenciafiscal":
                      ComercioExteriorPropietario.ResidenciaFiscal = element_atrib.Value;
                      break;
                  }
                }
              }
              #endregion

              #region Receptor
              // Receptor follows the Emisor pattern, reading NumRegIdTrib as well as Curp; the
              // last Receptor with Domicilio attributes becomes ComercioExterior.Receptor.
              foreach (XmlNode element_node in element.GetElementsByTagName("cce11:Receptor"))
              {
                CLS_ReceptorSATInfo ComercioExteriorReceptor = new CLS_ReceptorSATInfo();
                foreach (XmlAttribute element_atrib in element_node.Attributes)
                {
                  switch (element_atrib.Name.ToLower())
                  {
                    case "curp":
                      ComercioExteriorReceptor.Curp = element_atrib.Value;
                      break;
                    case "numregidtrib":
                      ComercioExteriorReceptor.NumRegIdTrib = element_atrib.Value;
                      break;
                  }
                }
                foreach (XmlNode element_child_node in element_node.ChildNodes)
                {
                  if (element_child_node.Name == "cce11:Domicilio")
                  {
                    foreach (XmlAttribute element_atrib in element_child_node.Attributes)
                    {
                      switch (element_atrib.Name.ToLower())
                      {
                        case "calle":
                          ComercioExteriorReceptor.Domicilio.Calle = element_atrib.Value;
                          break;
                        case "numeroexterior":
                          ComercioExteriorReceptor.Domicilio.NumeroExterior = element_atrib.Value;
                          break;
                        case "numerointerior":
                          ComercioExteriorReceptor.Domicilio.NumeroInterior = element_atrib.Value;
                          break;
                        case "colonia":
                          ComercioExteriorReceptor.Domicilio.Colonia = element_atrib.Value;
                          break;
                        case "localidad":
                          ComercioExteriorReceptor.Domicilio.Localidad = element_atrib.Value;
                          break;
                        case "referencia":
                          ComercioExteriorReceptor.Domicilio.Referencia = element_atrib.Value;
                          break;
                        case "municipio":
                          ComercioExteriorReceptor.Domicilio.Municipio = element_atrib.Value;
                          break;
                        case "estado":
                          ComercioExteriorReceptor.Domicilio.Estado = element_atrib.Value;
                          break;
                        case "pais":
                          ComercioExteriorReceptor.Domicilio.Pais = element_atrib.Value;
                          break;
                        case "codigopostal":
                          ComercioExteriorReceptor.Domicilio.CodigoPostal = element_atrib.Value;
                          break;
                      }

                      if (ComercioExteriorReceptor != null)
                      {
                        ComercioExterior.Receptor = ComercioExteriorReceptor;
                      }
                    }
                  }
                }
              }
              #endregion
              #region Destinatario
              // Destinatario also reads Rfc and Nombre and is attached to ComercioExterior the
              // same way as Receptor, through its Domicilio attribute loop.
              foreach (XmlNode element_node in element.GetElementsByTagName("cce11:Destinatario"))
              {
                CLS_DestinatarioSATInfo ComercioExteriorDestinatario = new CLS_DestinatarioSATInfo();
                foreach (XmlAttribute element_atrib in element_node.Attributes)
                {
                  switch (element_atrib.Name.ToLower())
                  {
                    case "curp":
                      ComercioExteriorDestinatario.Curp = element_atrib.Value;
                      break;
                    case "numregidtrib":
                      ComercioExteriorDestinatario.NumRegIdTrib = element_atrib.Value;
                      break;
                    case "rfc":
                      ComercioExteriorDestinatario.Rfc = element_atrib.Value;
                      break;
                    case "nombre":
                      ComercioExteriorDestinatario.Nombre = element_atrib.Value;
                      break;
                  }
                }
                foreach (XmlNode element_child_node in element_node.ChildNodes)
                {
                  if (element_child_node.Name == "cce11:Domicilio")
                  {
                    foreach (XmlAttribute element_atrib in element_child_node.Attributes)
                    {
                      switch (element_atrib.Name.ToLower())
                      {
                        case "calle":
                          ComercioExteriorDestinatario.Domicilio.Calle = element_atrib.Value;
                          break;
                        case "numeroexterior":
                          ComercioExteriorDestinatario.Domicilio.NumeroExterior = element_atrib.Value;
                          break;
                        case "numerointerior":
                          ComercioExteriorDestinatario.Domicilio.NumeroInterior = element_atrib.Value;
                          break;
                        case "colonia":
                          ComercioExteriorDestinatario.Domicilio.Colonia = element_atrib.Value;
                          break;
                        case "localidad":
                          ComercioExteriorDestinatario.Domicilio.Localidad = element_atrib.Value;
                          break;
                        case "referencia":
                          ComercioExteriorDestinatario.Domicilio.Referencia = element_atrib.Value;
                          break;
                        case "municipio":
                          ComercioExteriorDestinatario.Domicilio.Municipio = element_atrib.Value;
                          break;
                        case "estado":
                          ComercioExteriorDestinatario.Domicilio.Estado = element_atrib.Value;
                          break;
                        case "pais":
                          ComercioExteriorDestinatario.Domicilio.Pais = element_atrib.Value;
                          break;
                        case "codigopostal":
                          ComercioExteriorDestinatario.Domicilio.CodigoPostal = element_atrib.Value;
                          break;
                      }

                      if (ComercioExteriorDestinatario != null)
                      {
                        ComercioExterior.Destinatario = ComercioExteriorDestinatario;
                      }
                    }
                  }
                }
              }
              #endregion
              #region Mercancias
              // Every cce11:Mercancia descendant is appended to ComercioExterior.Mercancias; the
              // local variable declared inside this loop hides the static
              // ComercioExteriorMercancia property of the same name.
              foreach (XmlNode element_node in element.GetElementsByTagName("cce11:Mercancia"))
              {
                CLS_MercanciaSATInfo ComercioExteriorMercancia = new CLS_MercanciaSATInfo();
                foreach (XmlAttribute element_atrib in element_node.Attributes)
                {
                  switch (element_atrib.Name.ToLower())
                  {
                    case "noidentificacion":
                      ComercioExteriorMercancia.NoIdentificacion = element_atrib.Value;
                      break;
                    case "fraccionarancelaria":
                      ComercioExteriorMercancia.FraccionArancelaria = element_atrib.Value;
                      break;
                    case "cantidadaduana":
                      ComercioExteriorMercancia.CantidadAduana = Convert.ToDecimal(element_atrib.Value);
                      break;
                    case "unidadaduana":
                      ComercioExteriorMercancia.UnidadAduana = element_atrib.Value;
                      break;
                    case "valorunitarioaduana":
                      ComercioExteriorMercancia.ValorUnitarioAduana = Convert.ToDecimal(element_atrib.Value);
                      break;
                    case "valordolares":
                      ComercioExteriorMercancia.ValorDolares = Convert.ToDecimal(element_atrib.Value);
                      break;
                  }
                }

                // Each direct cce11:DescripcionesEspecificas child becomes its own entry, so a
                // Mercancia with two such children gets two descriptions, each holding only the
                // attributes present on its element.
                foreach (XmlNode element_child_node in element_node.ChildNodes)
                {
                  if (element_child_node.Name == "cce11:DescripcionesEspecificas")
                  {
                    CLS_DescipcionEspecificaSATInfo ComercioExteriorDescipcionEspecifica = new CLS_DescipcionEspecificaSATInfo();
                    foreach (XmlAttribute element_atrib in element_child_node.Attributes)
                    {
                      switch (element_atrib.Name.ToLower())
                      {
                        case "marca":
                          ComercioExteriorDescipcionEspecifica.Marca = element_atrib.Value;
                          break;
                        case "modelo":
                          ComercioExteriorDescipcionEspecifica.Modelo = element_atrib.Value;
                          break;
                        case "submodelo":
                          ComercioExteriorDescipcionEspecifica.SubModelo = element_atrib.Value;
                          break;
                        case "numeroserie":
                          ComercioExteriorDescipcionEspecifica.NumeroSerie = element_atrib.Value;
                          break;
                      }
                    }

                    ComercioExteriorMercancia.DescripcionesEspecificas.Add(ComercioExteriorDescipcionEspecifica);
                  }
                }

                // The Mercancia is appended even when none of its attributes matched, so an empty
                // element still adds an entry.
                ComercioExterior.Mercancias.Add(ComercioExteriorMercancia);

              }
              #endregion

              if (ComercioExterior != null)
              {
                // Exactly one list entry is added per cce11:ComercioExterior element.
                ComercioExteriorList.Add(ComercioExterior);
              }
            }
          }
        }
        #endregion

      }
      catch (Exception ex)
      {
        // The message is recorded with the full current time, but the finally block then
        // overwrites FechaDeEvento and FechaImportacion with today's date at midnight, so 14:35
        // becomes 00:00 of the same day. The rethrown Exception carries only the message, not the
        // original type, inner exception or stack trace.
        BitacoraInfo.Message = ex.Message;
        BitacoraInfo.FechaDeEvento = DateTime.Now;
        BitacoraInfo.FechaImportacion = DateTime.Now;
        throw (new Exception(ex.Message));
      }
      finally
      {
        // Runs after success and failure alike; FileName and FullFileName are both uuid plus
        // ".xml", and if uuid is still null String.Format renders it empty and the name is just
        // ".xml".
        BitacoraInfo.FileName = String.Format("{0}.xml", gMaestraInfo.uuid);
        BitacoraInfo.FechaImportacion = DateTime.Now.Date;
        // gMaestraInfo.XML is not set anywhere in this method, so the logged XML is whatever the
        // caller put there, or the placeholder when it is empty.
        BitacoraInfo.XML = string.IsNullOrEmpty(gMaestraInfo.XML) ? "<Emisor: Desconocido>" : gMaestraInfo.XML;
        BitacoraInfo.FullFileName = String.Format("{0}.xml", gMaestraInfo.uuid);
        BitacoraInfo.Origen = string.IsNullOrEmpty(gMaestraInfo.Origen) ? "Desconocido" : gMaestraInfo.Origen;
        BitacoraInfo.FechaDeEvento = DateTime.Now.Date;
        // Web imports log the user as Desconocido together with the web event text; other imports
        // log gUsuario.Login, which needs gUsuario to be set.
        BitacoraInfo.Usuario = IsWebImporting ? "Desconocido" : gUsuario.Login;
        BitacoraInfo.Evento = IsWebImporting
                                ? "Ventas Nacionales Web Import"
                                : "Ventas Nacionales Importación";
      }

      return gMaestraInfo;
    }

    /// <summary>
    /// Maps an uppercased comprobante type to a display spelling, so "ingreso" and "INGRESO" both
    /// give "Ingreso". Matching compares against the literal case labels, accented letters
    /// included, and any input that no label matches is returned lowercased, so "T" gives "t". A
    /// null tipo throws on ToUpper.
    /// </summary>
    public string getTipoComprobante(String tipo)
    {
      string tipoComprobante = string.Empty;

      switch (tipo.ToUpper())
      {
        case "INGRESO":
          tipoComprobante = "Ingreso";
          break;
        case "EGRESO":
          tipoComprobante = "Egreso";
          break;
        case "PÁGO":
          tipoComprobante = "Pago";
          break;
        case "TRASLADO":
          tipoComprobante = "Traslado";
          break;
        case "NÓMINA":
          tipoComprobante = "Nómina";
          break;
        default:
          tipoComprobante = tipo.ToLower();
          break;
      }
      return tipoComprobante;
    }

    /// <summary>
    /// 3.3 counterpart of GetXMLInfo with the same preconditions, logging and date rules. It
    /// differs in taking the type through getTipoComprobante, labelling taxes as ISHTRA, IVATRA or
    /// IEPSTRA, zeroing the rate for exento transfers, summing concept discounts when the header
    /// discount is 0, and reading the payment complement into Pagos, DoctosRelacionados and
    /// ImpuestosPago.
    /// </summary>
    public CLS_gMaestraInfo GetXMLInfo3_3(CLS_gMaestraInfo gMaestraInfo, cfdv3_3.Comprobante comprobante, CLS_BitacoraInfo BitacoraInfo)
    {
      if (BitacoraInfo == null)
      {
        BitacoraInfo = new CLS_BitacoraInfo();
      }

      var GralConfigBAL = new CLS_GeneralConfig_BAL()
      {
        ConnectionString = base.ConnectionString,
      };
      CLS_GeneralConfig_Info generalConfig = GralConfig != null ? GralConfig : GralConfigBAL.GetGeneralConfigInfo();

      try
      {
        if (comprobante == null)
          throw (new Exception("XML sin atributos o etiquetas. Imposible procesar."));
        
          comprobante.Serie = comprobante.Serie == null ? string.Empty : comprobante.Serie;
          gMaestraInfo.VersionCFDI = comprobante.Version;
          // getTipoComprobante turns the enum name into the display form, so an enum member named
          // Ingreso becomes "Ingreso", and AgrupacionesList entries must use that form to match.
          gMaestraInfo.TipoComprobante = this.getTipoComprobante(comprobante.TipoDeComprobante.ToString());
          gMaestraInfo.Serie = comprobante.Serie;
          gMaestraInfo.Folio = comprobante.Folio;
          DateTime OfflineTimbrado = DateTime.Parse(ActualDataSet.Tables["CFDI"].Rows[0]["FechaTimbrado"].ToString());
          if (!string.IsNullOrEmpty(OfflineTimbrado.ToString("yyyy-MM-ddTHH:mm:ss")))
          {
            gMaestraInfo.FechaTimbrado = DateTimeOffset.Parse(ActualDataSet.Tables["CFDI"].Rows[0]["FechaTimbrado"].ToString()).DateTime;
          }
          else
          {
            gMaestraInfo.FechaTimbrado = DateTime.Parse(ActualDataSet.Tables["CFDI"].Rows[0]["FechaTimbrado"].ToString());
          }
          DateTime OfflineFacturacion = DateTime.Parse(ActualDataSet.Tables["CFDI"].Rows[0]["FechaFacturacion"].ToString());
          if (!string.IsNullOrEmpty(OfflineFacturacion.ToString("yyyy-MM-ddTHH:mm:ss")))
          {
            gMaestraInfo.FechaFacturacion = DateTimeOffset.Parse(ActualDataSet.Tables["CFDI"].Rows[0]["FechaFacturacion"].ToString()).DateTime;
          }
          else
          {
            gMaestraInfo.FechaFacturacion = DateTime.Parse(ActualDataSet.Tables["CFDI"].Rows[0]["FechaFacturacion"].ToString());
          }
          gMaestraInfo.RFCEmisor = comprobante.Emisor.Rfc;
          gMaestraInfo.RFCReceptor = comprobante.Receptor.Rfc;
          gMaestraInfo.Subtotal = Convert.ToDouble(comprobante.SubTotal);
          gMaestraInfo.Total = Convert.ToDouble(comprobante.Total);
          gMaestraInfo.Descuento = Convert.ToDouble(comprobante.Descuento);
          gMaestraInfo.uuid = ActualDataSet.Tables["CFDI"].Rows[0]["uuid"].ToString();
          gMaestraInfo.Iva = 0;

          if (comprobante.Impuestos.Traslados.Count > 0)
          {
            foreach (cfdv3_3.ComprobanteImpuestosTraslado impuesto in comprobante.Impuestos.Traslados)
            {
              // IVA transfers are found by comparing the enum's name with "IVA"; the running sum
              // works as in the 3.2 overload.
              if (impuesto.Impuesto.ToString() == "IVA")
              {
                gMaestraInfo.Iva += Convert.ToDouble(impuesto.Importe);
              }
            }
          }

          var FechaComprobante = default(DateTime);
          // Same date rule as the 3.2 overload.
          FechaComprobante = string.Equals(generalConfig.TipoFecha, "Generación")
                             ? Convert.ToDateTime(gMaestraInfo.FechaTimbrado)
                             : string.IsNullOrEmpty(generalConfig.TipoFecha)
                               ? Convert.ToDateTime(gMaestraInfo.FechaTimbrado)
                               : gMaestraInfo.FechaFacturacion;

          gMaestraInfo.RazonSocialEmisor = comprobante.Emisor.Nombre;
          gMaestraInfo.RazonSocialReceptor = comprobante.Receptor.Nombre;
          gMaestraInfo.Año = FechaComprobante.Year;
          gMaestraInfo.Mes = this.GetMonthName(FechaComprobante);
          gMaestraInfo.Moneda = !string.IsNullOrEmpty(comprobante.Moneda) ? comprobante.Moneda : string.Empty;
          gMaestraInfo.TipoDeCambio = 1.0;

          // TipoCambio is a decimal here, so TipoDeCambio takes its value converted to double:
          // 17.25 gives 17.25, and a value of 0 gives 0 rather than keeping the 1.0 default.
          decimal tipoCambio = comprobante.TipoCambio;
          if (!string.IsNullOrEmpty(Convert.ToString(tipoCambio)))
          {
            tipoCambio = comprobante.TipoCambio;
            double TipoCambioConversion;
            if (double.TryParse(Convert.ToString(tipoCambio), out TipoCambioConversion))
            {
              gMaestraInfo.TipoDeCambio = Convert.ToDouble(comprobante.TipoCambio);
            }
          }
          gMaestraInfo.FormaDePago = !string.IsNullOrEmpty(comprobante.FormaPago)
            ? comprobante.FormaPago
            : string.Empty;
          gMaestraInfo.MetodoDePago = !string.IsNullOrEmpty(comprobante.MetodoPago)
            ? comprobante.MetodoPago
            : string.Empty;
          gMaestraInfo.LugarExpedicion = !string.IsNullOrEmpty(comprobante.LugarExpedicion)
            ? comprobante.LugarExpedicion
            : string.Empty;
          // GetComprobanteOrigen3_3 supplies Origen for the 3.3 comprobante; it drives the
          // grouping lookup below and the logged origin in finally.
          gMaestraInfo.Origen = GetComprobanteOrigen3_3(comprobante);

          #region Obtener ID de agrupacion por origen

          if (AgrupacionesList != null)
          {
            CLS_AgrupacionesInfo _Agrupacion =
              AgrupacionesList.Find(
                a => a.Origen == gMaestraInfo.Origen && a.TipoComprobante == gMaestraInfo.TipoComprobante && a.Nombre == StringResources.a(87619301));
            if (_Agrupacion != null)
            {
              gMaestraInfo.AgrupacionId = _Agrupacion.Id;
            }
          }
          else
          {
            // Here the fetched grouping is checked for null, and a null result leaves AgrupacionId
            // unchanged.
            var Agrupaciones = new CLS_AgrupacionesSAT_BAL();
            var _Agrupacion = new CLS_AgrupacionesInfo();
            _Agrupacion = Agrupaciones.GetAgrupacionSinClasificar(gMaestraInfo.Origen, gMaestraInfo.TipoComprobante);
            if (_Agrupacion != null)
            {
              gMaestraInfo.AgrupacionId = _Agrupacion.Id;
            }
          }

          #endregion Obtener ID de agrupacion por origen

          gMaestraInfo.IsValid = true;

          #region Impuestos Trasladados

          ImpuestosTrasladados = new List<CLS_ImpuestosTrasladosInfo>();
          ImpuestosRetenidos = new List<CLS_ImpuestosRetencionesInfo>();
          #endregion

          #region Impuestos Retenidos y trasladados

          // Tax codes map to labels: ISH to ISHTRA, IVA to IVATRA and IEPS to IEPSTRA; any other
          // code leaves the label as an empty string.
          for (int i = 0; i < comprobante.Impuestos.Traslados.Count; i++)
          {
            string impuestoEtiqueta = string.Empty;

            switch (comprobante.Impuestos.Traslados[i].Impuesto.ToString())
            {
              case "ISH":
                impuestoEtiqueta = "ISHTRA";
                break;

              case "IVA":
                impuestoEtiqueta = "IVATRA";
                break;

              case "IEPS":
                impuestoEtiqueta = "IEPSTRA";
                break;

              default:
                break;
            }

            // TipoFactor's enum name is both stored on the row and used to pick the rate, compared
            // case-insensitively through ToUpper: an Exento transfer gets tasa 0 without reading
            // TasaOCuota, while the others parse TasaOCuota through ToString and float.Parse in
            // the current culture, so 0.160000 becomes 0.16 under a dot-decimal culture.
            var tipoFactor = comprobante.Impuestos.Traslados[i].TipoFactor;
            string XML_tipoFactor = tipoFactor.ToString("g");
            float tasa;

            if (XML_tipoFactor.ToUpper() != "EXENTO")
            {
              tasa = float.Parse(comprobante.Impuestos.Traslados[i].TasaOCuota.ToString());
            }
            else
            {
              tasa = 0;
            }

            double importe = double.Parse(comprobante.Impuestos.Traslados[i].Importe.ToString());

            var ImpuestosTrasladado = new CLS_ImpuestosTrasladosInfo();
            {
              ImpuestosTrasladado.Id = 0;
              ImpuestosTrasladado.IdComprobante = 0;
              ImpuestosTrasladado.impuesto = impuestoEtiqueta;
              ImpuestosTrasladado.tasa = tasa;
              ImpuestosTrasladado.importe = importe;
              ImpuestosTrasladado.tipoFactor = XML_tipoFactor;
            }
            ImpuestosTrasladados.Add(ImpuestosTrasladado);
          }


          // Withholdings use the same code-to-label mapping as the transfers above; the importe
          // goes through ToString and double.Parse in the current culture.
          for (int i = 0; i < comprobante.Impuestos.Retenciones.Count; i++)
          {
            string impuestoEtiqueta = string.Empty;

            switch (comprobante.Impuestos.Retenciones[i].Impuesto.ToString())
            {
              case "ISH":
                impuestoEtiqueta = "ISHTRA";
                break;

              case "IVA":
                impuestoEtiqueta = "IVATRA";
                break;

              case "IEPS":
                impuestoEtiqueta = "IEPSTRA";
                break;

              default:
                break;
            }

            string importe = comprobante.Impuestos.Retenciones[i].Importe.ToString();

            var ImpuestosRetenido = new CLS_ImpuestosRetencionesInfo();
            {
              ImpuestosRetenido.Id = 0;
              ImpuestosRetenido.IdComprobante = 0;
              ImpuestosRetenido.impuesto = impuestoEtiqueta;
              ImpuestosRetenido.importe = double.Parse(importe);
            }
            ImpuestosRetenidos.Add(ImpuestosRetenido);
          }
          #endregion

          #region Descuento

          // Verifica que el campo descuento este vacio y sumas todos los descuentos de cada concepto
          if (gMaestraInfo.Descuento == 0)
          {
            
            // With a header Descuento of 0 and concept discounts of 10.00, 0 and 5.50, Descuento
            // becomes 15.50; a nonzero header discount skips the loop, so concept discounts are
            // never added on top of it.
            for (int k = 0; k < comprobante.Conceptos.Count; k++)
            {
              gMaestraInfo.Descuento = (gMaestraInfo.Descuento + Convert.ToDouble(comprobante.Conceptos[k].Descuento));
            }
          }
          #endregion
          
          #region Complemento Pago
          // Payment data is read from every complement element whose prefix is not cce11 or
          // implocal, with the prefix compared exactly. An element with prefix pago10 is searched
          // for "pago10:Pago", one without a prefix for "Pago", and an element with prefix tfd is
          // also searched for "tfd:Pago" but adds nothing unless it contains such descendants.
          Pagos = new List<CLS_PagoSATInfo>();
          DoctosRelacionados = new List<CLS_DoctoRelacionadoSATInfo>();
          ImpuestosPago = new List<CLS_ImpuestosSATInfo>();
          if (comprobante.Complemento.Any != null && comprobante.Complemento.Any.Count > 0)
          {
            // tiposExtensiones holds the prefixes excluded from the payment scan; an element with
            // any other prefix is treated as a possible payment complement.
            string[] tiposExtensiones = new[] { "cce11", "implocal" };
            string Prefix = string.Empty;
            foreach (XmlElement element in comprobante.Complemento.Any)
            {
              Prefix = element.Prefix;
              {
                if (!tiposExtensiones.Contains(Prefix))
                {
                  if (Prefix != string.Empty)
                  {
                    Prefix = Prefix + ":";
                  }
                  else
                  {
                    Prefix = string.Empty;
                  }

                  // GetElementsByTagName matches the qualified name among all descendants of the
                  // element, at any depth.
                  XmlNodeList ComplementoPagos = element.GetElementsByTagName(Prefix + "Pago");

                  if (ComplementoPagos.Count == 0)
                  {
                    ComplementoPagos = element.GetElementsByTagName(Prefix + "Pago");
                  }

                  foreach (XmlNode ChildNode in ComplementoPagos)
                  {
                    var Pago = new CLS_PagoSATInfo();
                    // Every Pago attribute is kept as a raw string, so amounts such as Monto are
                    // neither parsed nor validated here; names are matched case-insensitively and
                    // unknown ones are ignored.
                    foreach (XmlAttribute Atributos in ChildNode.Attributes)
                    {
                      switch (Atributos.Name.ToLower())
                      {
                        case "fechapago":
                          Pago.FechaPago = Atributos.Value;
                          break;
                        case "formadepagop":
                          Pago.FormaDePagoP = Atributos.Value;
                          break;
                        case "monedap":
                          Pago.MonedaP = Atributos.Value;
                          break;
                        case "tipocambiop":
                          Pago.TipoCambioP = Atributos.Value;
                          break;
                        case "monto":
                          Pago.Monto = Atributos.Value;
                          break;
                        case "numoperacion":
                          Pago.NumOperacion = Atributos.Value;
                          break;
                        case "rfcemisorctaord":
                          Pago.RfcEmisorCtaOrd = Atributos.Value;
                          break;
                        case "nombancoordext":
                          Pago.NomBancoOrdExt = Atributos.Value;
                          break;
                        case "ctaordenante":
                          Pago.CtaOrdenante = Atributos.Value;
                          break;
                        case "rfcemisorctaben":
                          Pago.RfcEmisorCtaBen = Atributos.Value;
                          break;
                        case "ctabeneficiario":
                          Pago.CtaBeneficiario = Atributos.Value;
                          break;
                        case "tipocadpago":
                          Pago.TipoCadPago = Atributos.Value;
                          break;
                        case "certpago":
                          Pago.CertPago = Atributos.Value;
                          break;
                        case "cadpago":
                          Pago.CadPago = Atributos.Value;
                          break;
                        case "sellopago":
                          Pago.SelloPago = Atributos.Value;
                          break;
                      }

                    }

                    #region Documentos Relacionados
                    // Only direct children named with the same prefix plus DoctoRelacionado are
                    // read.
                    Pago.Documentos = new List<CLS_DoctoRelacionado>();
                    // DoctosRelacionados collects the documents of every Pago in this import,
                    // while each Pago.Documentos keeps its own.
                    foreach (XmlNode node_child in ChildNode.ChildNodes)
                    {
                      if (node_child.Name != Prefix + "DoctoRelacionado")
                        continue;

                      // One object per DoctoRelacionado, and the same instance is placed in both
                      // Pago.Documentos and DoctosRelacionados, so editing one changes the other.
                      var DoctoRelacionado = new CLS_DoctoRelacionadoSATInfo();
                      foreach (XmlAttribute element_atrib in node_child.Attributes)
                      {
                        switch (element_atrib.Name.ToLower())
                        {
                          case "iddocumento":
                            // IdDocumento is the only trimmed value, so " ABC " is stored as
                            // "ABC"; the other attributes are stored as written.
                            DoctoRelacionado.IdDocumento = Convert.ToString(element_atrib.Value)
                                              .Trim();
                            break;

                          case "serie":
                            DoctoRelacionado.Serie = element_atrib.Value;
                            break;

                          case "folio":
                            DoctoRelacionado.Folio = element_atrib.Value;
                            break;

                          case "monedadr":
                            DoctoRelacionado.MonedaDR = element_atrib.Value;
                            break;

                          case "tipocambiodr":
                            DoctoRelacionado.TipoCambioDR = element_atrib.Value;
                            break;

                          case "metododepagodr":
                            DoctoRelacionado.MetodoDePagoDR = element_atrib.Value;
                            break;

                          case "numparcialidad":
                            DoctoRelacionado.NumParcialidad = element_atrib.Value;
                            break;

                          case "impsaldoant":
                            DoctoRelacionado.ImpSaldoAnt = element_atrib.Value;
                            break;

                          case "imppagado":
                            DoctoRelacionado.ImpPagado = element_atrib.Value;
                            break;

                          case "impsaldoinsoluto":
                            DoctoRelacionado.ImpSaldoInsoluto = element_atrib.Value;
                            break;

                          default:
                            break;
                        }
                      }
                      Pago.Documentos.Add(DoctoRelacionado);
                      DoctosRelacionados.Add(DoctoRelacionado);
                    }
                    #endregion

                    #region Impuestos

                    // Each direct ImpuestosP child yields one CLS_ImpuestosSATInfo; a Pago without
                    // ImpuestosP ends with an empty Impuestos list.
                    Pago.Impuestos = new List<CLS_Impuestos>();
                    foreach (XmlNode node_child in ChildNode.ChildNodes)
                    {
                      if (node_child.Name != Prefix + "ImpuestosP")
                        continue;

                      // TotalImpuestosRetenidos and TotalImpuestosTrasladados are kept as raw
                      // strings; any other ImpuestosP attribute is ignored.
                      var Impuestos = new CLS_ImpuestosSATInfo();
                      foreach (XmlAttribute element_atrib in node_child.Attributes)
                      {
                        switch (element_atrib.Name.ToLower())
                        {
                          case "totalimpuestosretenidos":
                            Impuestos.TotalImpuestosRetenidos = element_atrib.Value;
                            break;
                          case "totalimpuestostrasladados":
                            Impuestos.TotalImpuestosTrasladados = element_atrib.Value;
                            break;

                        }
                      }
                      // The Retenciones and Traslados lists are created only when ImpuestosP has
                      // child nodes; otherwise they keep whatever the CLS_ImpuestosSATInfo
                      // constructor gives them.
                      if (node_child.HasChildNodes)
                      {
                        #region Retenciones

                        // Only direct RetencionesP children are read; the impuesto code is mapped
                        // to the ISHTRA, IVATRA or IEPSTRA label, an unmapped code leaves Impuesto
                        // unset, and Importe stays a raw string.
                        Impuestos.Retenciones = new List<CLS_Retencion>();
                        foreach (XmlNode node_childRetencion in node_child.ChildNodes)
                        {
                          if (node_childRetencion.Name != Prefix + "RetencionesP")
                            continue;

                          var Retencion = new CLS_RetencionSATInfo();
                          foreach (XmlAttribute element_atrib in node_childRetencion.Attributes)
                          {
                            switch (element_atrib.Name.ToLower())
                            {
                              case "impuesto":
                                switch (element_atrib.Value.ToString())
                                {
                                  case "ISH":
                                    Retencion.Impuesto = "ISHTRA";
                                    break;

                                  case "IVA":
                                    Retencion.Impuesto = "IVATRA";
                                    break;

                                  case "IEPS":
                                    Retencion.Impuesto = "IEPSTRA";
                                    break;

                                  default:
                                    break;
                                }  
                                break;
                              case "importe":
                                Retencion.Importe = element_atrib.Value;
                                break;
                            }
                          }
                          // A RetencionesP element with no attributes still adds an empty
                          // Retencion.
                          Impuestos.Retenciones.Add(Retencion);
                        }
                        #endregion

                        #region Traslados

                        if (node_child.HasChildNodes)
                        {
                          // TrasladosP children get the same label mapping and also keep
                          // TipoFactor and TasaOCuota as raw strings.
                          Impuestos.Traslados = new List<CLS_Traslado>();
                          foreach (XmlNode node_childTraslado in node_child.ChildNodes)
                          {
                            if (node_childTraslado.Name != Prefix + "TrasladosP")
                              continue;

                            var Traslado = new CLS_TrasladoSATInfo();
                            foreach (XmlAttribute element_atrib in node_childTraslado.Attributes)
                            {
                              switch (element_atrib.Name.ToLower())
                              {
                                case "impuesto":
                                  switch (element_atrib.Value.ToString())
                                  {
                                    case "ISH":
                                      Traslado.Impuesto = "ISHTRA";
                                      break;

                                    case "IVA":
                                      Traslado.Impuesto = "IVATRA";
                                      break;

                                    case "IEPS":
                                      Traslado.Impuesto = "IEPSTRA";
                                      break;

                                    default:
                                      break;
                                  }
                                  break;
                                case "importe":
                                  Traslado.Importe = element_atrib.Value;
                                  break;
                                case "tipofactor":
                                  Traslado.TipoFactor = element_atrib.Value;
                                  break;
                                case "tasaocuota":
                                  Traslado.TasaOCuota = element_atrib.Value;
                                  break;
                              }

                            }
                            Impuestos.Traslados.Add(Traslado);
                          }
                        }
                        #endregion
                      }
                      // Like the documents, each tax-group object is shared between Pago.Impuestos
                      // and the flat ImpuestosPago list.
                      Pago.Impuestos.Add(Impuestos);
                      ImpuestosPago.Add(Impuestos);
                    }
                    #endregion
                    // The Pago is added after its documents and taxes are attached, so Pagos keeps
                    // document order.
                    Pagos.Add(Pago);
                  }
                }
              }
            }
            }
          #endregion

          #region Comercio Exterior
          // The foreign-trade section repeats the 3.2 parsing, with case-insensitive attribute
          // matching and current-culture numeric conversions that throw into the catch block on
          // unusable text.
          ComercioExteriorList = new List<CLS_ComercioExteriorSATInfo>();
          if (comprobante.Complemento.Any != null && comprobante.Complemento.Any.Count > 0)
          {
            foreach (XmlElement element in comprobante.Complemento.Any)
            {
              if (element.Name == "cce11:ComercioExterior")
              {
                // As in 3.2, ComercioExterior and the static ComercioExteriorMercancia are
                // replaced for each matching element.
                ComercioExteriorMercancia = new List<CLS_MercanciaSATInfo>();
                ComercioExterior = new CLS_ComercioExteriorSATInfo();

                foreach (XmlAttribute element_atrib in element.Attributes)
                {
                  switch (element_atrib.Name.ToLower())
                  {
                    case "certificadoorigen":
                      ComercioExterior.CertificadoOrigen = Convert.ToInt32(element_atrib.Value);
                      break;
                    case "clavedepedimento":
                      ComercioExterior.ClaveDePedimento = element_atrib.Value;
                      break;
                    case "incoterm":
                      ComercioExterior.Incoterm = element_atrib.Value;
                      break;
                    case "motivotraslado":
                      ComercioExterior.MotivoTraslado = element_atrib.Value;
                      break;
                    case "numcertificadoorigen":
                      ComercioExterior.NumCertificadoOrigen = element_atrib.Value;
                      break;
                    case "numeroexportadorconfiable":
                      ComercioExterior.NumeroExportadorConfiable = element_atrib.Value;
                      break;
                    case "subdivision":
                      ComercioExterior.Subdivision = Convert.ToInt32(element_atrib.Value);
                      break;
                    case "tipocambiousd":
                      ComercioExterior.TipoCambioUSD = Convert.ToDecimal(element_atrib.Value);
                      break;
                    case "tipooperacion":
                      ComercioExterior.TipoOperacion = element_atrib.Value;
                      break;
                    case "totalusd":
                      ComercioExterior.TotalUSD = Convert.ToDecimal(element_atrib.Value);
                      break;
                    case "version":
                      ComercioExterior.Version = element_atrib.Value;
                      break;
                    case "observaciones":
                      ComercioExterior.Observaciones = element_atrib.Value;
                      break;
                  }
                }

                #region Emisor
                // As in 3.2, Emisor is found among all descendants and attached to
                // ComercioExterior only while its Domicilio attributes are read.
                XmlNodeList Emisor = element.GetElementsByTagName("cce11:Emisor");
                foreach (XmlElement element_node in Emisor)
                {
                  CLS_EmisorSATInfo ComercioExteriorEmisor = new CLS_EmisorSATInfo();
                  foreach (XmlAttribute element_atrib in element_node.Attributes)
                  {
                    switch (element_atrib.Name.ToLower())
                    {
                      case "curp":
                        ComercioExteriorEmisor.Curp = element_atrib.Value;
                        break;
                    }
                  }
                  foreach (XmlNode element_child_node in element_node.ChildNodes)
                  {
                    if (element_child_node.Name == "cce11:Domicilio")
                    {
                      foreach (XmlAttribute element_atrib in element_child_node.Attributes)
                      {
                        switch (element_atrib.Name.ToLower())
                        {
                            case "calle":
                                ComercioExteriorEmisor.Domicilio.Calle = element_atrib.Value;
                                break;
                            case "numeroexterior":
                                ComercioExteriorEmisor.Domicilio.NumeroExterior = element_atrib.Value;
                                break;
                            case "numerointerior":
                                ComercioExteriorEmisor.Domicilio.NumeroInterior = element_atrib.Value;
                                break;
                            case "colonia":
                                ComercioExteriorEmisor.Domicilio.Colonia = element_atrib.Value;
                                break;
                            case "localidad":
                                ComercioExteriorEmisor.Domicilio.Localidad = element_atrib.Value;
                                break;
                            case "referencia":
                                ComercioExteriorEmisor.Domicilio.Referencia = element_atrib.Value;
                                break;
                            case "municipio":
                                ComercioExteriorEmisor.Domicilio.Municipio = element_atrib.Value;
                                break;
                            case "estado":
                                ComercioExteriorEmisor.Domicilio.Estado = element_atrib.Value;
                                break;
                            case "pais":
                                ComercioExteriorEmisor.Domicilio.Pais = element_atrib.Value;
                                break;
                            case "codigopostal":
                                ComercioExteriorEmisor.Domicilio.CodigoPostal = element_atrib.Value;
                                break;
                        }

                        if (ComercioExteriorEmisor != null)
                        {
                          ComercioExterior.Emisor = ComercioExteriorEmisor;
                        }
                      }
                    }
                  }
                }
                #endregion

                #region Propietario
                foreach (XmlNode element_node in element.GetElementsByTagName("cce11:Propietario"))
                {
                  CLS_PropietarioSATInfo ComercioExteriorPropietario = new CLS_PropietarioSATInfo();
                  foreach (XmlAttribute element_atrib in element_node.Attributes)
                  {
                    switch (element_atrib.Name.ToLower())
                    {
                      case "numregidtrib":
                        ComercioExteriorPropietario.NumRegIdTrib = element_atrib.Value;
                        break;
                      case "residenciafiscal":
                        ComercioExteriorPropietario.ResidenciaFiscal = element_atrib.Value;
                        break;
                    }
                  }
                }
                #endregion

                #region Receptor
                foreach (XmlNode element_node in element.GetElementsByTagName("cce11:Receptor"))
                {
                    CLS_ReceptorSATInfo ComercioExteriorReceptor = new CLS_ReceptorSATInfo();
                    foreach (XmlAttribute element_atrib in element_node.Attributes)
                    {
                        switch (element_atrib.Name.ToLower())
                        {
                            case "curp":
                                ComercioExteriorReceptor.Curp = element_atrib.Value;
                                break;
                            case "numregidtrib":
                                ComercioExteriorReceptor.NumRegIdTrib = element_atrib.Value;
                                break;
                        }
                    }
                    foreach (XmlNode element_child_node in element_node.ChildNodes)
                    {
                        if (element_child_node.Name == "cce11:Domicilio")
                        {
                            foreach (XmlAttribute element_atrib in element_child_node.Attributes)
                            {
                                switch (element_atrib.Name.ToLower())
                                {
                                    case "calle":
                                        ComercioExteriorReceptor.Domicilio.Calle = element_atrib.Value;
                                        break;
                                    case "numeroexterior":
                                        ComercioExteriorReceptor.Domicilio.NumeroExterior = element_atrib.Value;
                                        break;
                                    case "numerointerior":
                                        ComercioExteriorReceptor.Domicilio.NumeroInterior = element_atrib.Value;
                                        break;
                                    case "colonia":
                                        ComercioExteriorReceptor.Domicilio.Colonia = element_atrib.Value;
                                        break;
                                    case "localidad":
                                        ComercioExteriorReceptor.Domicilio.Localidad = element_atrib.Value;
                                        break;
                                    case "referencia":
                                        ComercioExteriorReceptor.Domicilio.Referencia = element_atrib.Value;
                                        break;
                                    case "municipio":
                                        ComercioExteriorReceptor.Domicilio.Municipio = element_atrib.Value;
                                        break;
                                    case "estado":
                                        ComercioExteriorReceptor.Domicilio.Estado = element_atrib.Value;
                                        break;
                                    case "pais":
                                        ComercioExteriorReceptor.Domicilio.Pais = element_atrib.Value;
                                        break;
                                    case "codigopostal":
                                        ComercioExteriorReceptor.Domicilio.CodigoPostal = element_atrib.Value;
                                        break;
                                }

                                if (ComercioExteriorReceptor != null)
                                {
                                    ComercioExterior.Receptor = ComercioExteriorReceptor;
                                }
                            }
                        }
                    }
                }
                #endregion
                #region Destinatario
                foreach (XmlNode element_node in element.GetElementsByTagName("cce11:Destinatario"))
                {
                    CLS_DestinatarioSATInfo ComercioExteriorDestinatario = new CLS_DestinatarioSATInfo();
                    foreach (XmlAttribute element_atrib in element_node.Attributes)
                    {
                        switch (element_atrib.Name.ToLower())
                        {
                            case "curp":
                                ComercioExteriorDestinatario.Curp = element_atrib.Value;
                                break;
                            case "numregidtrib":
                                ComercioExteriorDestinatario.NumRegIdTrib = element_atrib.Value;
                                break;
                            case "rfc":
                                ComercioExteriorDestinatario.Rfc = element_atrib.Value;
                                break;
                            case "nombre":
                                ComercioExteriorDestinatario.Nombre = element_atrib.Value;
                                break;
                        }
                    }
                    foreach (XmlNode element_child_node in element_node.ChildNodes)
                    {
                        if (element_child_node.Name == "cce11:Domicilio")
                        {
                            foreach (XmlAttribute element_atrib in element_child_node.Attributes)
                            {
                                switch (element_atrib.Name.ToLower())
                                {
                                    case "calle":
                                        ComercioExteriorDestinatario.Domicilio.Calle = element_atrib.Value;
                                        break;
                                    case "numeroexterior":
                                        ComercioExteriorDestinatario.Domicilio.NumeroExterior = element_atrib.Value;
                                        break;
                                    case "numerointerior":
                                        ComercioExteriorDestinatario.Domicilio.NumeroInterior = element_atrib.Value;
                                        break;
                                    case "colonia":
                                        ComercioExteriorDestinatario.Domicilio.Colonia = element_atrib.Value;
                                        break;
                                    case "localidad":
                                        ComercioExteriorDestinatario.Domicilio.Localidad = element_atrib.Value;
                                        break;
                                    case "referencia":
                                        ComercioExteriorDestinatario.Domicilio.Referencia = element_atrib.Value;
                                        break;
                                    case "municipio":
                                        ComercioExteriorDestinatario.Domicilio.Municipio = element_atrib.Value;
                                        break;
                                    case "estado":
                                        ComercioExteriorDestinatario.Domicilio.Estado = element_atrib.Value;
                                        break;
                                    case "pais":
                                        ComercioExteriorDestinatario.Domicilio.Pais = element_atrib.Value;
                                        break;
                                    case "codigopostal":
                                        ComercioExteriorDestinatario.Domicilio.CodigoPostal = element_atrib.Value;
                                        break;
                                }

                                if (ComercioExteriorDestinatario != null)
                                {
                                    ComercioExterior.Destinatario = ComercioExteriorDestinatario;
                                }
                            }
                        }
                    }
                }
                #endregion
                #region Mercancias
                // Mercancia entries and their DescripcionesEspecificas are built as in the 3.2
                // overload, one description per direct child element.
                foreach (XmlNode element_node in element.GetElementsByTagName("cce11:Mercancia"))
                {
                  CLS_MercanciaSATInfo ComercioExteriorMercancia = new CLS_MercanciaSATInfo();
                  foreach (XmlAttribute element_atrib in element_node.Attributes)
                  {
                    switch (element_atrib.Name.ToLower())
                    {
                      case "noidentificacion":
                        ComercioExteriorMercancia.NoIdentificacion = element_atrib.Value;
                        break;
                      case "fraccionarancelaria":
                        ComercioExteriorMercancia.FraccionArancelaria = element_atrib.Value;
                        break;
                      case "cantidadaduana":
                        ComercioExteriorMercancia.CantidadAduana = Convert.ToDecimal(element_atrib.Value);
                        break;
                      case "unidadaduana":
                        ComercioExteriorMercancia.UnidadAduana = element_atrib.Value;
                        break;
                      case "valorunitarioaduana":
                        ComercioExteriorMercancia.ValorUnitarioAduana = Convert.ToDecimal(element_atrib.Value);
                        break;
                      case "valordolares":
                        ComercioExteriorMercancia.ValorDolares = Convert.ToDecimal(element_atrib.Value);
                        break;
                    }
                  }

                  foreach (XmlNode element_child_node in element_node.ChildNodes)
                  {
                    if (element_child_node.Name == "cce11:DescripcionesEspecificas")
                    {
                      CLS_DescipcionEspecificaSATInfo ComercioExteriorDescipcionEspecifica = new CLS_DescipcionEspecificaSATInfo();
                      foreach (XmlAttribute element_atrib in element_child_node.Attributes)
                      {
                        switch (element_atrib.Name.ToLower())
                        {
                          case "marca":
                            ComercioExteriorDescipcionEspecifica.Marca = element_atrib.Value;
                            break;
                          case "modelo":
                            ComercioExteriorDescipcionEspecifica.Modelo = element_atrib.Value;
                            break;
                          case "submodelo":
                            ComercioExteriorDescipcionEspecifica.SubModelo = element_atrib.Value;
                            break;
                          case "numeroserie":
                            ComercioExteriorDescipcionEspecifica.NumeroSerie = element_atrib.Value;
                            break;
                        }
                      }

                      ComercioExteriorMercancia.DescripcionesEspecificas.Add(ComercioExteriorDescipcionEspecifica);
                    }
                  }

                  ComercioExterior.Mercancias.Add(ComercioExteriorMercancia);

                }
                #endregion

                if (ComercioExterior != null)
                {
                  ComercioExteriorList.Add(ComercioExterior);
                }
              }
            }
          }
          #endregion


      }
      catch (Exception ex)
      {
        // Same logging as the 3.2 overload: the timestamps set here are replaced with midnight of
        // the same day by the finally block.
        BitacoraInfo.Message = ex.Message;
        BitacoraInfo.FechaDeEvento = DateTime.Now;
        BitacoraInfo.FechaImportacion = DateTime.Now;
        throw (new Exception(ex.Message));
      }
      finally
      {
        BitacoraInfo.FileName = String.Format("{0}.xml", gMaestraInfo.uuid);
        BitacoraInfo.FechaImportacion = DateTime.Now.Date;
        BitacoraInfo.XML = string.IsNullOrEmpty(gMaestraInfo.XML) ? "<Emisor: Desconocido>" : gMaestraInfo.XML;
        BitacoraInfo.FullFileName = String.Format("{0}.xml", gMaestraInfo.uuid);
        BitacoraInfo.Origen = string.IsNullOrEmpty(gMaestraInfo.Origen) ? "Desconocido" : gMaestraInfo.Origen;
        BitacoraInfo.FechaDeEvento = DateTime.Now.Date;
        BitacoraInfo.Usuario = IsWebImporting ? "Desconocido" : gUsuario.Login;
        BitacoraInfo.Evento = IsWebImporting
                                ? "Ventas Nacionales Web Import"
                                : "Ventas Nacionales Importación";
      }

      return gMaestraInfo;
    }

    /// <summary>
    /// Appends local withholdings from implocal complements to ImpuestosRetenidos, so it must run
    /// after GetXMLInfo3_3 creates that list, and calling it twice adds the same rows twice. Only
    /// the first RetencionesLocales element of each ImpuestosLocales element is read. Any failure,
    /// including a null Complemento, a missing column or an unparseable Importe, is rethrown
    /// wrapped, with the original exception's full ToString text in the message.
    /// </summary>
    public void SetRetencionesLocales33(cfdv3_3.Comprobante Comprobante)
    {
      try
      {
        foreach (XmlElement element in Comprobante.Complemento.Any)
        {
          // Only elements whose qualified name is exactly implocal:ImpuestosLocales are handled,
          // so the prefix must be implocal.
          if (element.Name != "implocal:ImpuestosLocales")
            continue;

          if (
            element.GetElementsByTagName("implocal:RetencionesLocales").
              Count <= 0)
            continue;
          // The element's outer XML is read as an element fragment into a DataSet by schema
          // inference, and the code expects Tables[0] to offer ImpLocRetenido and Importe columns
          // for each row.
          var _RetencionesLocalesXML = new XmlTextReader(element.GetElementsByTagName("implocal:RetencionesLocales").Item(0).OuterXml, XmlNodeType.Element, null);
          var _dss = new DataSet();
          _dss.ReadXml(_RetencionesLocalesXML);
          foreach (DataRow impuestolocal in _dss.Tables[0].Rows)
          {
            switch (impuestolocal["ImpLocRetenido"].ToString())
            {
              case "IMSS":
                CLS_ImpuestosRetencionesInfo impuestosRetenidosinfoIMSS =
                  new CLS_ImpuestosRetencionesInfo();
                impuestosRetenidosinfoIMSS.Id = 0;
                impuestosRetenidosinfoIMSS.IdComprobante = 0;
                impuestosRetenidosinfoIMSS.impuesto = "IMSS";
                impuestosRetenidosinfoIMSS.importe =
                  Convert.ToDouble(impuestolocal[
                    "Importe"]);
                ImpuestosRetenidos.Add(
                  impuestosRetenidosinfoIMSS);
                break;
              default:
                CLS_ImpuestosRetencionesInfo impuestosRetenidosinfo =
                  new CLS_ImpuestosRetencionesInfo();
                impuestosRetenidosinfo.Id = 0;
                impuestosRetenidosinfo.IdComprobante = 0;
                impuestosRetenidosinfo.impuesto =
                  impuestolocal["ImpLocRetenido"].ToString().ToUpper();
                impuestosRetenidosinfo.importe =
                  Convert.ToDouble(impuestolocal[
                    "Importe"]);
                ImpuestosRetenidos.Add(
                  impuestosRetenidosinfo);
                break;
            }
          }
        }
      }
      catch (Exception ex)
      {
        throw new Exception(
          String.Format(
            "Error al obtener las retenciones complemento cfdi332. PROC: SetRetencionesLocales33: {0}",
            ex));
      }
    }
    /// <summary>
    /// Appends every TrasladosLocales element of each implocal:ImpuestosLocales to
    /// ImpuestosTrasladados with tasa 0, after GetXMLInfo3_3 has created the list. Unlike the 3.2
    /// method it reads all TrasladosLocales elements, not just the first, and saves one bitácora
    /// entry per row through _bitacora before adding that row's tax. Failures are rethrown wrapped
    /// with the inner exception's full text.
    /// </summary>
    public void SetTrasladosLocales33(cfdv3_3.Comprobante Comprobante)
    {
      try
      {
        foreach (XmlElement element in Comprobante.Complemento.Any)
        {
          if (element.Name != "implocal:ImpuestosLocales")
            continue;
          {
            if (
              element.GetElementsByTagName("implocal:TrasladosLocales").
                Count <= 0)
              continue;

            // GetElementsByTagName is evaluated again on every iteration and Item(i) picks the
            // i-th match, so two TrasladosLocales elements produce two DataSets processed in
            // order.
            for (var i = 0; i <
                            element.GetElementsByTagName(
                              "implocal:TrasladosLocales").Count;
                 i++)
            {
              // Each TrasladosLocales element gets its own reader and DataSet, so rows from
              // different elements never mix in one table.
              var _TrasladosLocalesXML = new XmlTextReader(element.GetElementsByTagName("implocal:TrasladosLocales").Item(i).OuterXml, XmlNodeType.Element, null);
              var _dss = new DataSet();
              _dss.ReadXml(_TrasladosLocalesXML);

              foreach (DataRow impuestolocal in _dss.Tables[0].Rows)
              {
                // The log entry records the uppercased tax name and gUsuario.Login even during web
                // imports, unlike the finally blocks that check IsWebImporting; a Save failure
                // ends the method before this row's tax is added.
                _bitacoraInfo = new CLS_BitacoraInfo();
                _bitacoraInfo.Message =
                  impuestolocal["ImpLocTrasladado"].ToString().
                    ToUpper();
                _bitacoraInfo.FechaImportacion = DateTime.Now;
                _bitacoraInfo.FechaDeEvento = DateTime.Now;
                _bitacoraInfo.Usuario = gUsuario.Login;
                _bitacora.Save(_bitacoraInfo);

                string impuestoLocal =
                  impuestolocal["ImpLocTrasladado"].ToString().ToUpper();

                // A name equal to ISH, or matched by the second comparison, is stored under the
                // label ISH; any other name keeps its uppercased text, so "cedular" becomes
                // "CEDULAR". Both branches set tasa to 0.
                if (impuestoLocal == "ISH" || impuestoLocal == StringResources.a(87592801))
                {
                    CLS_ImpuestosTrasladosInfo ImpuestosTrasladosinfoIMSS =
                      new CLS_ImpuestosTrasladosInfo();
                    ImpuestosTrasladosinfoIMSS.Id = 0;
                    ImpuestosTrasladosinfoIMSS.IdComprobante = 0;
                    ImpuestosTrasladosinfoIMSS.impuesto = "ISH";
                    ImpuestosTrasladosinfoIMSS.importe =
                      Convert.ToDouble(impuestolocal[
                        "Importe"]);
                    ImpuestosTrasladosinfoIMSS.tasa = 0;
                    ImpuestosTrasladados.Add(
                      ImpuestosTrasladosinfoIMSS);
                }
                else
                {
                    CLS_ImpuestosTrasladosInfo ImpuestosTrasladosinfo =
                      new CLS_ImpuestosTrasladosInfo();
                    ImpuestosTrasladosinfo.Id = 0;
                    ImpuestosTrasladosinfo.IdComprobante = 0;
                    ImpuestosTrasladosinfo.impuesto =
                      impuestolocal["ImpLocTrasladado"].
                        ToString().ToUpper();
                    ImpuestosTrasladosinfo.importe =
                      Convert.ToDouble(impuestolocal[
                        "Importe"]);
                    ImpuestosTrasladosinfo.tasa = 0;
                    ImpuestosTrasladados.Add(
                      ImpuestosTrasladosinfo);
                }
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        throw new Exception(
          String.Format(
            "Error al obtener las traslados complemento cfdi332. PROC: SetTrasladosLocales33: {0}",
            ex));
      }
    }
    /// <summary>
    /// 3.2 form of the local-transfer import: it reads only the first TrasladosLocales element of
    /// each implocal:ImpuestosLocales, writes no bitácora entry and leaves tasa at its default, and
    /// otherwise labels rows the way SetTrasladosLocales33 does. ImpuestosTrasladados must already
    /// exist, which a prior GetXMLInfo call provides.
    /// </summary>
    public void SetTrasladosLocales32(cfdv3_2.Comprobante Comprobante)
    {
      try
      {
        foreach (XmlElement element in Comprobante.Complemento.Any)
        {
          if (element.Name != "implocal:ImpuestosLocales")
            continue;

          {
            if (
              element.GetElementsByTagName("implocal:TrasladosLocales").
                Count <= 0)
              continue;

            // Item(0) limits this method to the first TrasladosLocales element; any further ones
            // are not read.
            var _TrasladosLocalesXML = new XmlTextReader(element.GetElementsByTagName("implocal:TrasladosLocales").Item(0).OuterXml, XmlNodeType.Element, null);
            var _dss = new DataSet();
            _dss.ReadXml(_TrasladosLocalesXML);

            foreach (DataRow impuestolocal in _dss.Tables[0].Rows)
            {
              string impuestoLocal =
                impuestolocal["ImpLocTrasladado"].ToString().ToUpper();

              if (impuestoLocal == "ISH" || impuestoLocal == StringResources.a(87592801))
              {
                  CLS_ImpuestosTrasladosInfo ImpuestosTrasladosinfoIMSS =
                    new CLS_ImpuestosTrasladosInfo();
                  ImpuestosTrasladosinfoIMSS.Id = 0;
                  ImpuestosTrasladosinfoIMSS.IdComprobante = 0;
                  ImpuestosTrasladosinfoIMSS.impuesto = "ISH";
                  ImpuestosTrasladosinfoIMSS.importe =
                    Convert.ToDouble(impuestolocal[
                      "Importe"]);
                  ImpuestosTrasladados.Add(
                    ImpuestosTrasladosinfoIMSS);
              }
              else
              {
                  CLS_ImpuestosTrasladosInfo ImpuestosTrasladosinfo =
                    new CLS_ImpuestosTrasladosInfo();
                  ImpuestosTrasladosinfo.Id = 0;
                  ImpuestosTrasladosinfo.IdComprobante = 0;
                  ImpuestosTrasladosinfo.impuesto =
                    impuestolocal["ImpLocTrasladado"].ToString().
                      ToUpper();
                  ImpuestosTrasladosinfo.importe =
                    Convert.ToDouble(impuestolocal[
                      "Importe"]);
                  ImpuestosTrasladados.Add(
                    ImpuestosTrasladosinfo);
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        throw new Exception(
          string.Format(
            "Error al obtener las traslados complemento cfdi32. PROC: SetTrasladosLocales32: {0}",
            ex));
      }
    }

    /// <summary>
    /// The Get methods return the static list objects themselves, not copies, so a caller that
    /// edits them changes what every instance returns until the next GetXMLInfo call assigns new
    /// lists.
    /// </summary>
    public List<CLS_ImpuestosTrasladosInfo> GetImpuestosTrasladados()
    {
      return ImpuestosTrasladados;
    }

    public List<CLS_ImpuestosRetencionesInfo> GetImpuestosRetenidos()
    {
      return ImpuestosRetenidos;
    }

    public List<CLS_PagoSATInfo> GetPagos()
    {
      return Pagos;
    }

    public List<CLS_DoctoRelacionadoSATInfo> GetDoctosRelacionados()
    {
      return DoctosRelacionados;
    }

    public List<CLS_ImpuestosSATInfo> GetImpuestosPago()
    {
      return ImpuestosPago;
    }

    public List<CLS_RetencionSATInfo> GetRetencionesPago()
    {
      return RetencionesPago;
    }

    public List<CLS_TrasladoSATInfo> GetTrasladosPago()
    {
      return TrasladosPago;
    }

    public List<CLS_gCFDIRelacionado_SATInfo> GetCFDIRelacionados()
    {
      return gCFDIRelacionados;
    }

    public List<CLS_ComercioExteriorSATInfo> GetComercioExteriorList()
    {
      return ComercioExteriorList;
    }

  }
}
