/*
 * Describes and serves a payments book named PagosERP. GetBookStructure and GetTemplateFields
 * build the book, template and on-screen field layout for the eBook framework. Nearly every other
 * public method hands its arguments straight to a CLS_PagosERP_DAL created in the constructor.
 * Each wrapper catches any exception and rethrows a new Exception that carries only the original
 * message behind a Spanish prefix. compareERPPaymentTableWithExternalERPTable holds the only real
 * logic: it reads connection settings from an XML file and gathers local and external payment
 * rows. It then appends rows found on neither side to the lkbERPPagos table on that external
 * connection, creating the table from StrutureTableExternal's script when it is missing.
 */
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.ERP;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.ERP;
using LORVAVEX.PROCNASA.BackgroundTask;
using LORVAVEX.PROCNASA.BusinessLayer;
using LORVAVEX.PROCNASA.DataAccess;
using System;
using System.Data;
using System.Diagnostics;
using System.Text;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.ERP
{
    /// <summary>
    /// Business-layer wrapper over CLS_PagosERP_DAL. The db instance is the only state the data
    /// methods share, so every call made on one object reaches the same DAL object.
    /// </summary>
    public class CLS_PagosERP_BAL
    {

        /// <summary>
        /// GetBookStructure writes the template version and book name as literals equal to these
        /// constants, not through them, so they stay in step only when both places are edited
        /// together.
        /// </summary>
        public const string TemplateVersion = "1.0.0.8";
        public const String BookName = "PagosERP";

        /// <summary>
        /// Created once in the constructor and never replaced, so the CallBack property and every
        /// data method always reach this same DAL instance.
        /// </summary>
        private CLS_PagosERP_DAL db;
        private string _ConnectionString;

        public string ConnectionString
        {
            set { _ConnectionString = value; }
            get { return _ConnectionString; }
        }

        /// <summary>
        /// Keeps no value of its own: both accessors read and write db.CallBack, so a callback set
        /// here is the one the DAL sees on its next operation.
        /// </summary>
        public CLS_BackgroundCallBack CallBack
        {
            set { db.CallBack = value; }
            get { return db.CallBack; }
        }

        /// <summary>
        /// Creating the DAL here is what lets CallBack and the delegating methods dereference db
        /// without a null check.
        /// </summary>
        public CLS_PagosERP_BAL()
        {
            db = new CLS_PagosERP_DAL();
        }

        /// <summary>
        /// Builds a new CLS_BookStructure on each call from three parts: an open CLS_BookInfo, a
        /// CLS_Template whose fields come from GetTemplateFields, and the caller's AssemblyName.
        /// Any failure is rethrown as a new Exception holding only ex.Message, so the original type
        /// and stack trace do not reach the caller.
        /// </summary>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            try
            {

                CLS_BookInfo Book = new CLS_BookInfo();
                Book.Name = "PagosERP";
                Book.Description = "PagosERP";
                // The book is always handed out in the OPEN status; no other status is set
                // anywhere in this class.
                Book.Status = CLS_BookInfo.eStatus.OPEN;

                CLS_Template pagoerp = new CLS_Template();
                pagoerp.Version = "1.0.0.8";
                pagoerp.Description = "PagosERP";
                // GetTemplateFields builds a new collection on every call, so each book structure
                // gets its own field objects, and changing one template's fields does not touch
                // another's.
                pagoerp.Fields = GetTemplateFields();



                // The third argument is a fixed descriptive string passed through as is;
                // AssemblyName comes straight from the caller and is not checked here.
                CLS_BookStructure BookStructure = new CLS_BookStructure(AssemblyName, Book, "Colaborative Structures2000 version 3.21", pagoerp);
                return BookStructure;
            }
            catch(Exception ex)
            {
                throw new Exception(string.Format("Ha ocurrido un error al recuperar el registro de la tabla ERPPagos.  La operación no se completó.\r\rDetalle: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Returns a new collection of 32 field descriptors, all in section '1', all with Coord_X 5
        /// and ActualizaChecka true. Coord_Y grows by about 21 per field, for example 5, 26, 47 for
        /// Cliente, Especialidad and RFC. TabIndex mostly grows by 4 (0, 4, 8, …). The descriptors
        /// are added in screen order, so the collection order matches the vertical layout.
        /// </summary>
        public CLS_Template_Field_Collection GetTemplateFields()
        {
            CLS_Template_Field_Collection gFieldsCollection = new CLS_Template_Field_Collection();
            CLS_Template_Fields porDia = new CLS_Template_Fields();
            // char.Parse("1") yields the character '1', not the number 1; every field in this
            // method uses that same section value.
            porDia.SectionType = char.Parse("1");
            // Each entry's FieldType is "T", "F" or "N". "F" goes only to FechaPago_DoctoERP,
            // ultActualizacion and FechaAltaERP. "N" goes to TipoCambio, NumParcialidad, both
            // Cta_Origen fields, Folio_DocOrigen_CFDI and MontoPago.
            porDia.FieldType = "T";
            porDia.FieldName = "Cliente";
            porDia.Description = "Cliente";
            porDia.Coord_X = 5;
            porDia.Coord_Y = 5;
            porDia.Length = 10;
            porDia.Width = 112;
            porDia.TabIndex = 0;
            // The second assignment to Length replaces the 10 set above, so Cliente ends with
            // Length 20. Especialidad follows the same pattern (15, then 20).
            porDia.Length = 20;

            porDia.ActualizaChecka = true;

            gFieldsCollection.Add(porDia);

            CLS_Template_Fields porRe = new CLS_Template_Fields();
            porRe.SectionType = char.Parse("1");
            porRe.FieldType = "T";
            porRe.FieldName = "Especialidad";
            porRe.Description = "Especialidad";
            porRe.Coord_X = 5;
            porRe.Coord_Y = 26;
            porRe.Length = 15;
            porRe.Width = 112;
            porRe.TabIndex = 4;
            porRe.Length = 20;

            porRe.ActualizaChecka = true;

            gFieldsCollection.Add(porRe);

            CLS_Template_Fields Div = new CLS_Template_Fields();
            Div.SectionType = char.Parse("1");
            Div.FieldType = "T";
            Div.FieldName = "RFC";
            Div.Description = "RFC";
            Div.Length = 20;
            Div.Width = 112;
            Div.Coord_X = 5;
            Div.Coord_Y = 47;
            Div.TabIndex = 8;

            Div.ActualizaChecka = true;

            gFieldsCollection.Add(Div);

            // No Length is assigned to this entry, so it keeps whatever default
            // CLS_Template_Fields gives. The same holds for every other entry that skips Length.
            CLS_Template_Fields hrCie = new CLS_Template_Fields();
            hrCie.SectionType = char.Parse("1");
            hrCie.FieldType = "T";
            hrCie.FieldName = "Correlacion_UUID_CFDI";
            hrCie.Description = "Correlacion_UUID_CFDI";
            hrCie.Coord_X = 5;
            hrCie.Coord_Y = 68;
            hrCie.Width = 112;
            hrCie.TabIndex = 12;

            hrCie.ActualizaChecka = true;

            gFieldsCollection.Add(hrCie);

            CLS_Template_Fields hrAnc = new CLS_Template_Fields();
            hrAnc.SectionType = char.Parse("1");
            hrAnc.FieldType = "T";
            hrAnc.FieldName = "Folio_DocORigen_CFDI";
            hrAnc.Description = "Folio_DocORigen_CFDI";
            hrAnc.Coord_X = 5;
            hrAnc.Coord_Y = 89;
            hrAnc.Width = 112;
            hrAnc.TabIndex = 16;
            hrAnc.Length = 50;

            hrAnc.ActualizaChecka = true;

            gFieldsCollection.Add(hrAnc);

            CLS_Template_Fields hrGp = new CLS_Template_Fields();
            hrGp.SectionType = char.Parse("1");
            hrGp.FieldType = "T";
            hrGp.FieldName = "Correlacion_UUID_SAT";
            hrGp.Description = "Correlacion_UUID_SAT";
            hrGp.Coord_X = 5;
            hrGp.Coord_Y = 110;
            hrGp.Width = 112;
            hrGp.TabIndex = 20;
            hrGp.Length = 50;

            hrGp.ActualizaChecka = true;

            gFieldsCollection.Add(hrGp);

            CLS_Template_Fields Ist = new CLS_Template_Fields();
            Ist.SectionType = char.Parse("1");
            Ist.FieldType = "T";
            Ist.FieldName = "Folio_DocOrigen_SAT";
            Ist.Description = "Folio_DocOrigen_SAT";
            Ist.Coord_X = 5;
            Ist.Coord_Y = 131;
            Ist.Length = 50;
            Ist.Width = 112;
            Ist.ActualizaChecka = true;
            Ist.TabIndex = 24;


            gFieldsCollection.Add(Ist);

            CLS_Template_Fields No = new CLS_Template_Fields();
            No.SectionType = char.Parse("1");
            No.FieldType = "T";
            No.FieldName = "DoctoPago";
            No.Description = "Pago";
            No.Coord_X = 5;
            No.Coord_Y = 152;
            No.Width = 112;
            No.TabIndex = 28;
            No.Length = 50;

            No.ActualizaChecka = true;

            gFieldsCollection.Add(No);

            CLS_Template_Fields dImporteDoc = new CLS_Template_Fields();
            dImporteDoc.SectionType = char.Parse("1");
            dImporteDoc.FieldType = "T";
            dImporteDoc.FieldName = "Serie";
            dImporteDoc.Description = "Serie";
            dImporteDoc.Coord_X = 5;
            dImporteDoc.Coord_Y = 173;
            dImporteDoc.Width = 112;
            dImporteDoc.TabIndex = 32;
            dImporteDoc.ActualizaChecka = true;
            gFieldsCollection.Add(dImporteDoc);

            CLS_Template_Fields ImpTot = new CLS_Template_Fields();
            ImpTot.SectionType = char.Parse("1");
            ImpTot.FieldType = "T";
            ImpTot.FieldName = "Folio";
            ImpTot.Description = "Folio";
            ImpTot.Coord_X = 5;
            ImpTot.Coord_Y = 194;
            ImpTot.Width = 112;
            ImpTot.TabIndex = 36;
            ImpTot.ActualizaChecka = true;

            gFieldsCollection.Add(ImpTot);

            CLS_Template_Fields Tcam = new CLS_Template_Fields();
            Tcam.SectionType = char.Parse("1");
            Tcam.FieldType = "T";
            Tcam.FieldName = "RazonSocial";
            Tcam.Description = "Razon Social";
            Tcam.Coord_X = 5;
            Tcam.Coord_Y = 215;
            Tcam.Width = 112;
            Tcam.Length = 500;
            Tcam.TabIndex = 40;
            Tcam.ActualizaChecka = true;

            // After RazonSocial at Y 215, the spacing widens: Fecha sits at 238 and Método at 262,
            // 23 and 24 units apart instead of 21.
            gFieldsCollection.Add(Tcam);

            CLS_Template_Fields Imp = new CLS_Template_Fields();
            Imp.SectionType = char.Parse("1");
            Imp.FieldType = "F";
            Imp.FieldName = "FechaPago_DoctoERP";
            Imp.Description = "Fecha";
            Imp.Coord_X = 5;
            Imp.Coord_Y = 238;
            Imp.Width = 112;
            Imp.TabIndex = 44;
            Imp.ActualizaChecka = true;

            gFieldsCollection.Add(Imp);

            CLS_Template_Fields Mxp = new CLS_Template_Fields();
            Mxp.SectionType = char.Parse("1");
            Mxp.FieldType = "T";
            Mxp.FieldName = "MetodoPago";
            Mxp.Description = "Método";
            Mxp.Coord_X = 5;
            Mxp.Coord_Y = 262;
            Mxp.Width = 112;
            Mxp.TabIndex = 48;
            Mxp.ActualizaChecka = true;

            gFieldsCollection.Add(Mxp);

            CLS_Template_Fields Pp = new CLS_Template_Fields();
            Pp.SectionType = char.Parse("1");
            Pp.FieldType = "T";
            Pp.FieldName = "Moneda";
            Pp.Description = "Moneda";
            Pp.Coord_X = 5;
            Pp.Coord_Y = 283;
            Pp.Width = 112;
            Pp.TabIndex = 52;
            Pp.ActualizaChecka = true;

            gFieldsCollection.Add(Pp);

            CLS_Template_Fields Doc = new CLS_Template_Fields();
            Doc.SectionType = char.Parse("1");
            Doc.FieldType = "N";
            Doc.FieldName = "TipoCambio";
            Doc.Description = "Tipo de cambio";
            Doc.Coord_X = 5;
            Doc.Coord_Y = 304;
            Doc.Width = 112;
            Doc.TabIndex = 56;
            Doc.ActualizaChecka = true;

            gFieldsCollection.Add(Doc);

            CLS_Template_Fields Sta = new CLS_Template_Fields();
            Sta.SectionType = char.Parse("1");
            Sta.FieldType = "N";
            Sta.FieldName = "NumParcialidad";
            Sta.Description = "Núm parcialidad";
            Sta.Coord_X = 5;
            Sta.Coord_Y = 325;
            Sta.Width = 112;
            Sta.TabIndex = 60;
            Sta.ActualizaChecka = true;

            gFieldsCollection.Add(Sta);

            CLS_Template_Fields EsCliTrue = new CLS_Template_Fields();
            EsCliTrue.SectionType = char.Parse("1");
            EsCliTrue.FieldType = "F";
            EsCliTrue.FieldName = "ultActualizacion";
            EsCliTrue.Description = "ultActualizacion";
            EsCliTrue.Coord_X = 5;
            EsCliTrue.Coord_Y = 348;
            EsCliTrue.Width = 112;
            EsCliTrue.TabIndex = 64;
            EsCliTrue.ActualizaChecka = true;

            gFieldsCollection.Add(EsCliTrue);

            CLS_Template_Fields Tcli = new CLS_Template_Fields();
            Tcli.SectionType = char.Parse("1");
            Tcli.FieldType = "T";
            Tcli.FieldName = "CURP";
            Tcli.Description = "CURP";
            Tcli.Coord_X = 5;
            Tcli.Coord_Y = 371;
            Tcli.Width = 112;
            Tcli.TabIndex = 68;
            Tcli.Length = 50;
            Tcli.ActualizaChecka = true;

            gFieldsCollection.Add(Tcli);

            CLS_Template_Fields Falt = new CLS_Template_Fields();
            Falt.SectionType = char.Parse("1");
            Falt.FieldType = "T";
            Falt.FieldName = "ModalidadPersona";
            Falt.Description = "Modalidad Persona";
            Falt.Coord_X = 5;
            Falt.Length = 50;
            Falt.Coord_Y = 392;
            Falt.Width = 112;
            Falt.TabIndex = 72;
            // Length is set to 50 twice on ModalidadPersona; the value is the same, so the result
            // does not change.
            Falt.Length = 50;
            Falt.ActualizaChecka = true;

            gFieldsCollection.Add(Falt);

            CLS_Template_Fields idcliente = new CLS_Template_Fields();
            idcliente.SectionType = char.Parse("1");
            idcliente.FieldType = "T";
            idcliente.FieldName = "CodigoPostal";
            idcliente.Description = "Código postal receptor";
            idcliente.Coord_X = 5;
            idcliente.Length = 50;
            idcliente.Coord_Y = 413;
            idcliente.Width = 112;
            idcliente.TabIndex = 76;
            idcliente.ActualizaChecka = true;

            gFieldsCollection.Add(idcliente);

            CLS_Template_Fields csu = new CLS_Template_Fields();
            csu.SectionType = char.Parse("1");
            csu.FieldType = "F";
            csu.FieldName = "FechaAltaERP";
            csu.Description = "Fecha de alta";
            csu.Coord_X = 5;
            csu.Coord_Y = 434;
            csu.Width = 112;
            csu.TabIndex = 80;
            csu.ActualizaChecka = true;

            gFieldsCollection.Add(csu);

            CLS_Template_Fields Fecnac = new CLS_Template_Fields();
            Fecnac.SectionType = char.Parse("1");
            Fecnac.FieldType = "T";
            Fecnac.FieldName = "Cta_Abono";
            Fecnac.Description = "Cuenta abono";
            Fecnac.Coord_X = 5;
            Fecnac.Length = 30;
            Fecnac.Coord_Y = 455;
            Fecnac.Width = 112;
            Fecnac.TabIndex = 84;
            Fecnac.ActualizaChecka = true;

            gFieldsCollection.Add(Fecnac);

            CLS_Template_Fields Buroscore = new CLS_Template_Fields();
            Buroscore.SectionType = char.Parse("1");
            Buroscore.FieldType = "T";
            Buroscore.FieldName = "Cta_AbonoST";
            Buroscore.Description = "Cuenta abono ST";
            Buroscore.Coord_X = 5;
            Buroscore.Coord_Y = 476;
            Buroscore.Width = 112;
            Buroscore.TabIndex = 88;
            Buroscore.ActualizaChecka = true;

            gFieldsCollection.Add(Buroscore);

            CLS_Template_Fields Fecha_Reporte = new CLS_Template_Fields();
            Fecha_Reporte.SectionType = char.Parse("1");
            Fecha_Reporte.FieldType = "T";
            Fecha_Reporte.FieldName = "Tit_Cta_Abono";
            Fecha_Reporte.Description = "Tit_Cta_Abono";
            Fecha_Reporte.Coord_X = 5;
            Fecha_Reporte.Coord_Y = 497;
            Fecha_Reporte.Width = 112;
            Fecha_Reporte.TabIndex = 92;
            Fecha_Reporte.ActualizaChecka = true;

            gFieldsCollection.Add(Fecha_Reporte);

            CLS_Template_Fields Cta_Origen = new CLS_Template_Fields();
            Cta_Origen.SectionType = char.Parse("1");
            Cta_Origen.FieldType = "N";
            Cta_Origen.FieldName = "Cta_Origen_Correlacion_UUID_CFDI";
            Cta_Origen.Description = "Cta. Origen Correlacion_UUID_CFDI";
            Cta_Origen.Coord_X = 5;
            Cta_Origen.Coord_Y = 518;
            Cta_Origen.Width = 112;
            Cta_Origen.TabIndex = 96;
            Cta_Origen.ActualizaChecka = true;

            gFieldsCollection.Add(Cta_Origen);

            CLS_Template_Fields Cta_Origen_SAT = new CLS_Template_Fields();
            Cta_Origen_SAT.SectionType = char.Parse("1");
            Cta_Origen_SAT.FieldType = "N";
            Cta_Origen_SAT.FieldName = "Cta_Origen_Correlacion_UUID_SAT";
            Cta_Origen_SAT.Description = "Cta. Origen Correlación SAT";
            Cta_Origen_SAT.Coord_X = 5;
            Cta_Origen_SAT.Coord_Y = 539;
            Cta_Origen_SAT.Width = 112;
            Cta_Origen_SAT.TabIndex = 100;
            Cta_Origen_SAT.ActualizaChecka = true;

            gFieldsCollection.Add(Cta_Origen_SAT);

            // This entry has FieldType "N" but the description "Transferido", unlike the
            // folio-named text entries earlier in the list; edit it by its FieldName, not its
            // caption.
            CLS_Template_Fields Folio_DocOrigen_CFDI = new CLS_Template_Fields();
            Folio_DocOrigen_CFDI.SectionType = char.Parse("1");
            Folio_DocOrigen_CFDI.FieldType = "N";
            Folio_DocOrigen_CFDI.FieldName = "Folio_DocOrigen_CFDI";
            Folio_DocOrigen_CFDI.Description = "Transferido";
            Folio_DocOrigen_CFDI.Coord_X = 5;
            Folio_DocOrigen_CFDI.Coord_Y = 560;
            Folio_DocOrigen_CFDI.Width = 112;
            Folio_DocOrigen_CFDI.TabIndex = 104;
            Folio_DocOrigen_CFDI.ActualizaChecka = true;

            gFieldsCollection.Add(Folio_DocOrigen_CFDI);

            CLS_Template_Fields soc = new CLS_Template_Fields();
            soc.SectionType = char.Parse("1");
            soc.FieldType = "T";
            soc.FieldName = "UUID_ERP";
            soc.Description = "UUID_ERP";
            soc.Coord_X = 5;
            soc.Coord_Y = 581;
            soc.Width = 112;
            soc.TabIndex = 108;
            soc.ActualizaChecka = true;

            gFieldsCollection.Add(soc);

            CLS_Template_Fields prod = new CLS_Template_Fields();
            prod.SectionType = char.Parse("1");
            prod.FieldType = "T";
            prod.FieldName = "UUID_SAT";
            prod.Description = "Fol. Fisc.";
            prod.Coord_X = 5;
            prod.Coord_Y = 602;
            prod.Width = 112;
            prod.TabIndex = 112;
            // UUID_SAT gets Length 1000, among the largest here after Observaciones' 2000.
            prod.Length = 1000;
            prod.ActualizaChecka = true;

            gFieldsCollection.Add(prod);

            CLS_Template_Fields Facogna = new CLS_Template_Fields();
            Facogna.SectionType = char.Parse("1");
            Facogna.FieldType = "N";
            Facogna.FieldName = "MontoPago";
            Facogna.Description = "Total";
            Facogna.Coord_X = 5;
            Facogna.Coord_Y = 624;
            Facogna.Width = 112;
            Facogna.TabIndex = 116;
            Facogna.ActualizaChecka = true;

            gFieldsCollection.Add(Facogna);

            CLS_Template_Fields Impeli = new CLS_Template_Fields();
            Impeli.SectionType = char.Parse("1");
            Impeli.FieldType = "T";
            Impeli.FieldName = "RFC_CtaOrigen";
            Impeli.Description = "RFC origen";
            Impeli.Coord_X = 5;
            Impeli.Coord_Y = 645;
            Impeli.Width = 112;
            Impeli.TabIndex = 120;
            Impeli.ActualizaChecka = true;

            gFieldsCollection.Add(Impeli);

            CLS_Template_Fields RfcSistem = new CLS_Template_Fields();
            RfcSistem.SectionType = char.Parse("1");
            RfcSistem.FieldType = "T";
            RfcSistem.FieldName = "Observaciones";
            RfcSistem.Description = "Observaciones";
            RfcSistem.Coord_X = 5;
            RfcSistem.Coord_Y = 667;
            // Observaciones is the only multi-line entry and the only one wider than 112 (500). It
            // closes the list at Y 667, with TabIndex 120, the same value RFC_CtaOrigen has.
            RfcSistem.MultiLine = true;
            RfcSistem.Width = 500;
            RfcSistem.Length = 2000;
            RfcSistem.TabIndex = 120;
            RfcSistem.ActualizaChecka = true;

            gFieldsCollection.Add(RfcSistem);

            return gFieldsCollection;
        }


        /// <summary>
        /// Chooses between insert and update by Id alone. Id 0 means a new record and goes to
        /// db.Insert; any other value, including a negative one, goes to db.Update. The method
        /// returns whatever int the DAL returns.
        /// </summary>
        public int Save(CLS_PagosERPInfo PagosERPInfo)
        {
            try
            {
                // A null entity throws inside the try, so the caller sees the "guardar" prefix
                // followed by the "registro valido" message as the detail.
                if (PagosERPInfo != null)
                {
                    if (PagosERPInfo.Id == 0)
                    {
                        return db.Insert(PagosERPInfo);
                    }
                    else
                    {
                        return db.Update(PagosERPInfo);
                    }
                }
                else
                {
                    throw new Exception("No se ha ubicado en un registro valido para almacenarlo");
                }
            }
            catch (Exception ex)
            {

                throw new Exception(string.Format("Ha ocurrido un error al guardar en la tabla PagosERP.  La operación no se completó. \r\rDetalle: {0}", ex.Message));
            }
        }
         /// <summary>
         /// Passes DoctoPago to the DAL unchecked; null or empty values are left to the DAL. Its
         /// result is returned unchanged.
         /// </summary>
         public int DeletePagoByDoctoPago(string DoctoPago)
        {
            try
            {
                return db.DeletePagoByDoctoPago(DoctoPago);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Ha ocurrido un error al recuperar el registro de la tabla PagosERP.  La operación no se completó.\r\rDetalle: {0}", ex.Message));
            }
        }
        /// <summary>
        /// Looks up a single entity by its Int64 key through the DAL; what comes back for a missing
        /// Id depends entirely on db.GetEntityObject.
        /// </summary>
        public CLS_PagosERPInfo GetEntityObject(Int64 Id)
        {
            try
            {
                return db.GetEntityObject(Id);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Ha ocurrido un error al recuperar el registro de la tabla PagosERP.  La operación no se completó.\r\rDetalle: {0}", ex.Message));
            }

        }

        /// <summary>
        /// Overload that turns an existing DataRow into an entity through the DAL. It is used when
        /// the caller already holds a row from a report or list query.
        /// </summary>
        public CLS_PagosERPInfo GetEntityObject(DataRow Row)
        {
            try
            {
                return db.GetEntityObject(Row);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Ha ocurrido un error al recuperar el registro de la tabla PagosERP.  La operación no se completó.\r\rDetalle: {0}", ex.Message));
            }

        }
        /// <summary>
        /// Empties the temporary data kept by the DAL and returns its int result. Any failure is
        /// rethrown with the generic "realizar la operacion" prefix.
        /// </summary>
        public int VaciarTemp()
        {
            try
            {
                return db.VaciarTemp();
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Ha ocurrido un error al realizar la operacion en la tabla PagosERP.  La operación no se completó.\r\rDetalle: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Report arguments arrive as strings and go to the DAL without parsing or range checks, so
        /// date format and order are the DAL's and the database's concern.
        /// </summary>
        public DataSet CargarReporte(string inicio, string final, string tipo, string RFC)
        {
            try
            {
                return db.CargarReporte(inicio, final, tipo, RFC);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Ha ocurrido un error al recuperar el registro de la tabla PagosERP.  La operación no se completó.\r\rDetalle: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Unlike most members, this report takes its own connection string in Conexion, so it can
        /// target a database other than the one the DAL uses by default.
        /// </summary>
        public DataTable CargarReporteEjecutivo(string inicio, string final, string Conexion)
        {
            try
            {
                return db.CargarReporteEjecutivo(inicio, final, Conexion);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Ha ocurrido un error al recuperar el registro de la tabla PagosERP.  La operación no se completó.\r\rDetalle: {0}", ex.Message));
            }
        }
        /// <summary>
        /// Also takes an explicit Conexion, plus the year as a string; neither value is checked
        /// before it reaches the DAL.
        /// </summary>
        public DataTable CargarReporteAnualResumido(string Conexion, string anio)
        {
            try
            {
                return db.CargarReporteAnualResumido(Conexion, anio);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Ha ocurrido un error al recuperar el registro de la tabla PagosERP.  La operación no se completó.\r\rDetalle: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Same date-range pass-through as CargarReporte, but returns a single DataTable rather
        /// than a DataSet.
        /// </summary>
        public DataTable CargarReportePagos(string inicio, string final)
        {
            try
            {
                return db.CargarReportePagos(inicio, final);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Ha ocurrido un error al recuperar el registro de la tabla PagosERP.  La operación no se completó.\r\rDetalle: {0}", ex.Message));
            }
        }


        /// <summary>
        /// Date-range pass-through for the SAT-side payment list; the result comes back as the DAL
        /// produces it.
        /// </summary>
        public DataTable CargarPagosSAT(string inicio, string final)
        {
            try
            {
                return db.CargarPagosSAT(inicio, final);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Ha ocurrido un error al recuperar el registro de la tabla PagosERP.  La operación no se completó.\r\rDetalle: {0}", ex.Message));
            }
        }

        /// <summary>
        /// The Verify* methods only delegate to their DAL counterparts and rewrap failures. Judging
        /// by their names they check for database routines the reports depend on, so a caller would
        /// normally run them before the matching Cargar* report.
        /// </summary>
        public void VerifyDefaultStored()
        {
            try
            {
                db.VerifyDefaultStored();
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("No se ha podido importar la tabla al Modelo de ERP.\r\rDetalle: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Same wrap-and-delegate pattern as VerifyDefaultStored, reusing the same "importar la
        /// tabla" error text.
        /// </summary>
        public void VerifyStoredProcedureComparativa()
        {
            try
            {
                db.VerifyStoredProcedureComparativa();
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("No se ha podido importar la tabla al Modelo de ERP.\r\rDetalle: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Delegates to the DAL's check for the SAT payments routine; CargarPagosSAT reads a
        /// similar data set.
        /// </summary>
        public void VerifyStoredProcedurePagosSAT()
        {
            try
            {
                db.VerifyStoredProcedurePagosSAT();
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("No se ha podido importar la tabla al Modelo de ERP.\r\rDetalle: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Delegates to the DAL's check for the routine whose name mentions unissued ERP payments.
        /// </summary>
        public void VerifyStoredProcedurePagosERPNoEmitidos()
        {
            try
            {
                db.VerifyStoredProcedurePagosERPNoEmitidos();
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("No se ha podido importar la tabla al Modelo de ERP.\r\rDetalle: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Rethrows with a message naming the annual summary report, which
        /// CargarReporteAnualResumido loads.
        /// </summary>
        public void VerifyStoredProcedureResumidoAnualPagos()
        {
            try
            {
                db.VerifyStoredProcedureResumidoAnualPagos();
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("No se ha podido importar el informe anual resumido en el Modelo de ERP.\r\rDetalle: {0}", ex.Message));
            }
        }
        /// <summary>
        /// Rethrows with a message naming the executive report, which CargarReporteEjecutivo loads.
        /// </summary>
        public void VerifyStoredProcedureERPPagosEjecutivo() 
        {
            try
            {
                db.VerifyStoredProcedureERPPagosEjecutivo();
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("No se ha podido importar el informe ejecutivo en el Modelo de ERP.\r\rDetalle: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Passes the date range and Tipo through unchanged; the dates stay strings.
        /// </summary>
        public DataTable CargarReportePagosNoTimbrados(string FechaInicio, string FechaFin, string Tipo)
        {
            try
            {
                return db.CargarReportePagosNoTimbrados(FechaInicio, FechaFin, Tipo);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Ha ocurrido un error al recuperar el registro de la tabla PagosERP.  La operación no se completó.\r\rDetalle: {0}", ex.Message));
            }
        }

        /// <summary>
        /// A null table or one with no rows returns 0 without calling the DAL, so 0 can mean either
        /// nothing to import or a DAL result of 0. With three rows, the DAL's own int is returned.
        /// </summary>
        public int ImportBulkERP(DataTable TablaTemporal, string tipo)
        {
            try
            {
                if (TablaTemporal != null && TablaTemporal.Rows.Count > 0)
                {
                    return db.ImportBulkERP(TablaTemporal, tipo);
                }
                return 0;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("No se ha podido importar la tabla al Modelo de ERP.\r\rDetalle: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Same guard as ImportBulkERP, routed to the DAL's ImportBulkERPOfSQL; tipo is passed
        /// through unchecked.
        /// </summary>
        public int ImportBulkERPOfSQL(DataTable TablaTemporal, string tipo)
        {
            try
            {
                if (TablaTemporal != null && TablaTemporal.Rows.Count > 0)
                {
                    return db.ImportBulkERPOfSQL(TablaTemporal, tipo);
                }
                return 0;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("No se ha podido importar la tabla al Modelo de ERP.\r\rDetalle: {0}", ex.Message));
            }
        }
        /// <summary>
        /// The only method here that rethrows with a bare throw, so the caller gets the DAL's
        /// original exception and stack trace instead of a wrapped message.
        /// </summary>
        public void VerifySelectProject(string ProjectId)
        {
            try
            {
                this.db.VerifySelectProject(ProjectId);
                return;
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Adds to the external lkbERPPagos table every local payment row whose folio appears in
        /// none of three sources: the filtered external rows, dFacturaNoEnTablaExter and
        /// dFacturaSATy. Connection data comes from the XML file. Any failure is logged to the
        /// event log as an Error and rethrown as one wrapped exception.
        /// </summary>
        public void compareERPPaymentTableWithExternalERPTable(string RFC)
        {
            try
            {
                CLS_EventLog.WriteToEventLog("Comparación pagos ERP", "CFDi de Nomina Para Empleados", EventLogEntryType.Information, "Comienza obtención de información ERP de pagos");

                // A path that starts with a backslash is resolved against the root of the current
                // drive, so the file's location depends on the working directory's drive.
                // DataSet.ReadXml infers the tables from the file's elements.
                string rutaXMLConecction = "\\Archivos\\CFDI.XML";
                DataSet ds = new DataSet();
                ds.ReadXml(rutaXMLConecction);

                // If the file has no tables, both values stay empty, and every later call gets an
                // empty connection string and provider.
                string vConexion = string.Empty;
                string vProveedor = string.Empty;

                if (ds.Tables.Count > 0)
                {
                    // ds.Tables["Conexion"] returns null when the file has tables but none with
                    // that name. Reading Rows then throws, and the outer catch reports it.
                    if (ds.Tables["Conexion"].Rows.Count >= 1)
                    {
                        // Only the first Conexion row is used. Each value is passed through
                        // CLS_Encryption.Decrypt before use, so the file must hold them in the
                        // form Decrypt expects.
                        string Server = CLS_Encryption.Decrypt(ds.Tables["Conexion"].Rows[0]["server machine"].ToString());
                        string password = CLS_Encryption.Decrypt(ds.Tables["Conexion"].Rows[0]["Password Database"].ToString());
                        string Database = CLS_Encryption.Decrypt(ds.Tables["Conexion"].Rows[0]["Name Database"].ToString());
                        string User = CLS_Encryption.Decrypt(ds.Tables["Conexion"].Rows[0]["User name SQL"].ToString());
                        vProveedor = CLS_Encryption.Decrypt(ds.Tables["Conexion"].Rows[0]["Proveedor"].ToString());
                        // Builds a SQL Server style connection string with SQL authentication from
                        // the four decrypted parts. Proveedor is kept separately and only passed
                        // to the external fetch.
                        vConexion = string.Format("Data Source={0};Initial Catalog={1};User ID={2};Password={3};", Server, Database, User, password);
                    }
                }

                // Erp holds the local payment rows that drive the loop below; the external table
                // is compared against it.
                DataTable Erp = this.db.getPagosERPSoloAuditaNET();
                DataTable loandaERP = new DataTable();
                try
                {
                    loandaERP = this.db.getPagosERPPorTablaExterna(vProveedor, vConexion);
                    // DataTable.Select needs a ReadOnly column in the external result; if there is
                    // none, it throws. The inner catch wraps that, and the outer catch wraps it
                    // again, so the final message carries the same prefix twice.
                    DataRow[] DReadOnly = loandaERP.Select("ReadOnly = 0");
                    if (DReadOnly.Length > 0)
                    {
                        // CopyToDataTable throws on an empty array, which is why the no-match case
                        // builds an empty table instead of copying.
                        loandaERP = DReadOnly.CopyToDataTable();
                    }
                    else
                    {
                        loandaERP = new DataTable();
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception(string.Format("Hay un problema en la opcion de obtener tabla externa ERP pago(compareERPPaymentTableWithExternalERPTable).\r\n\rDetalle: {0}", ex.Message));
                }
                CLS_EventLog.WriteToEventLog("Termina obtencion ERP pagos", "CFDi de Nomina Para Empleados", EventLogEntryType.Information, "Comienza obtención de información ERP de pagos");

                // Creates lkbERPPagos on the external connection only when it is missing, using
                // the DDL from StrutureTableExternal; an existing table is used with whatever
                // columns it already has.
                if (!SqlHelper.TableExists("lkbERPPagos", vConexion))
                {
                    SqlHelper.ExecuteNonQuery(this.StrutureTableExternal().ToString(), vConexion);
                }
                CLS_EventLog.WriteToEventLog("Se verifica si existe la tabla externa.\rSi no existe se creará la tabla lkbERPPagos.", "CFDi de Nomina Para Empleados", EventLogEntryType.Information, "Comienza obtención de información ERP de pagos");

                // Loading the whole table gives both its current rows and its column schema. New
                // rows are built from this schema, so column types come from the database, not
                // from dtPruebaColumnas.
                DataTable TablaTemporal = SqlHelper.ExecuteDatatable("select * from lkbERPPagos", vConexion, 0);

                CLS_EventLog.WriteToEventLog("Se obtiene tabla temporal, para guardar los datos de proveedor", "CFDi de Nomina Para Empleados", EventLogEntryType.Information, "Comienza obtención de información ERP de pagos");

                // dFacturaSATy and dFacturaNoEnTablaExter come from identical calls with the same
                // arguments. For the same data, a folio absent from one is absent from the other,
                // so the second check below passes whenever the first one does.
                DataTable dFacturaSATy = this.db.getPagosERPSATYNoEnTablaExterna("lkbERPPagos", RFC, vConexion);

                CLS_EventLog.WriteToEventLog("Se obtienen factura en ERP emitido y no en tabla externa", "CFDi de Nomina Para Empleados", EventLogEntryType.Information, "Comienza obtención de información ERP de pagos");

                DataTable dFacturaNoEnTablaExter = this.db.getPagosERPSATYNoEnTablaExterna("lkbERPPagos", RFC, vConexion);

                CLS_EventLog.WriteToEventLog("Se obtienen Facturas en ERP emitidas", "CFDi de Nomina Para Empleados", EventLogEntryType.Information, "Comienza obtención de información ERP de pagos");
                CLS_EventLog.WriteToEventLog("----------------COMIENZA PROCESO DE COMPARACION ERP PAGOS AUDITANET ----------------", "CFDi de Nomina Para Empleados", EventLogEntryType.Information, "Comienza obtención de información ERP de pagos");
                // Trace: if folio 500 is missing from the filtered external rows and from both DAL
                // lookups, a new row is built and added. If it appears in any of them, the local
                // row is skipped.
                foreach (DataRow DR in Erp.Rows)
                {
                    // The empty-table case short-circuits before Select, so Folio_DocOrigen_CFDI
                    // must exist in loandaERP only when it has rows. The folio value is placed
                    // inside single quotes in the filter text.
                    if ((loandaERP.Rows.Count <= 0) || ((loandaERP.Rows.Count > 0) && (loandaERP.Select(string.Format("Folio_DocOrigen_CFDI= '{0}'", DR["Folio_DocOrigen_CFDI"].ToString()))).Length == 0))
                    {
                        if ((dFacturaNoEnTablaExter.Select(string.Format("Folio_DocOrigen_CFDI= '{0}'", DR["Folio_DocOrigen_CFDI"].ToString()))).Length == 0)
                        {
                            // The new row is created before the last check; when that check finds
                            // a match, the detached row is simply dropped and never added.
                            DataRow Newrow = TablaTemporal.NewRow();

                            if ((dFacturaSATy.Select(string.Format("Folio_DocOrigen_CFDI= '{0}'", DR["Folio_DocOrigen_CFDI"].ToString()))).Length == 0)
                            {
                                // The values copied here are strings. Assigning one to a typed
                                // column of the external table makes ADO.NET convert it, and a
                                // value that cannot be converted throws.
                                Newrow["Cliente"] = DR["Cliente"].ToString();
                                Newrow["Especialidad"] = DR["Especialidad"].ToString();
                                Newrow["RFC"] = DR["RFC"].ToString();
                                Newrow["Correlacion_UUID_CFDI"] = DR["Correlacion_UUID_CFDI"].ToString();
                                // DataRow name lookup ignores case when there is no exact match,
                                // so this reaches the Folio_DocOrigen_CFDI column; the later
                                // numeric assignment to that column overwrites this value.
                                Newrow["Folio_DocORigen_CFDI"] = DR["Folio_DocORigen_CFDI"].ToString();
                                Newrow["Correlacion_UUID_SAT"] = DR["Correlacion_UUID_SAT"].ToString();
                                Newrow["Folio_DocOrigen_SAT"] = DR["Folio_DocOrigen_SAT"].ToString();
                                Newrow["DoctoPago"] = DR["DoctoPago"].ToString();
                                Newrow["Serie"] = DR["Serie"].ToString();
                                Newrow["Folio"] = DR["Folio"].ToString();
                                Newrow["RazonSocial"] = DR["RazonSocial"].ToString();
                                Newrow["FechaPago_DoctoERP"] = DR["FechaPago_DoctoERP"].ToString();
                                Newrow["MetodoPago"] = DR["MetodoPago"].ToString();
                                Newrow["Moneda"] = DR["Moneda"].ToString();
                                Newrow["TipoCambio"] = DR["TipoCambio"].ToString();
                                // This conversion sits outside any inner try, so a DBNull or
                                // non-numeric NumParcialidad throws and aborts the whole
                                // comparison through the outer catch, before any bulk insert.
                                Newrow["NumParcialidad"] = Convert.ToDouble(DR["NumParcialidad"]);
                                Newrow["CURP"] = DR["CURP"].ToString();
                                Newrow["ModalidadPersona"] = DR["ModalidadPersona"].ToString();
                                Newrow["CodigoPostal"] = DR["CodigoPostal"].ToString();
                                // Same as NumParcialidad: a missing or unparseable FechaAltaERP
                                // stops the whole run, not just this row.
                                Newrow["FechaAltaERP"] = Convert.ToDateTime(DR["FechaAltaERP"]);
                                Newrow["Cta_Abono"] = DR["Cta_Abono"].ToString();

                                // DBNull.ToString() returns an empty string, so both null and
                                // empty source values fall into the default branch. An empty
                                // Cta_AbonoST becomes 1, while "12" becomes 12.0.
                                if (string.IsNullOrEmpty(DR["Cta_AbonoST"].ToString()))
                                {
                                    Newrow["Cta_AbonoST"] = 1;
                                }
                                else
                                {
                                    Newrow["Cta_AbonoST"] = Convert.ToDouble(DR["Cta_AbonoST"]);
                                }
                                // An empty Tit_Cta_Abono becomes 0. A text value must parse as a
                                // whole number: "7" gives 7, while "7.5" throws FormatException
                                // and ends the run.
                                if (string.IsNullOrEmpty(DR["Tit_Cta_Abono"].ToString()))
                                {
                                    Newrow["Tit_Cta_Abono"] = 0;
                                }
                                else
                                {
                                    Newrow["Tit_Cta_Abono"] = Convert.ToInt64(DR["Tit_Cta_Abono"]);
                                }

                                // The CFDI-side origin account is always written as 0, whatever
                                // the source row holds.
                                Newrow["Cta_Origen_Correlacion_UUID_CFDI"] = 0;

                                // Both conversions share one try with an empty catch. If the first
                                // one throws, the second is skipped, and Folio_DocOrigen_CFDI
                                // keeps the string written earlier instead of its numeric form.
                                try
                                {
                                    if (string.IsNullOrEmpty(DR["Cta_Origen_Correlacion_UUID_SAT"].ToString()))
                                    {
                                        Newrow["Cta_Origen_Correlacion_UUID_SAT"] = 0;
                                    }
                                    else
                                    {
                                        Newrow["Cta_Origen_Correlacion_UUID_SAT"] = Convert.ToDouble(DR["Cta_Origen_Correlacion_UUID_SAT"]);
                                    }

                                    if (string.IsNullOrEmpty(DR["Folio_DocOrigen_CFDI"].ToString()))
                                    {
                                        Newrow["Folio_DocOrigen_CFDI"] = 0;
                                    }
                                    else
                                    {
                                        // The external column is varchar(255) when this method
                                        // creates it, so the double goes back to text. For example
                                        // "0012" → 12.0 → "12", which drops the leading zeros.
                                        Newrow["Folio_DocOrigen_CFDI"] = Convert.ToDouble(DR["Folio_DocOrigen_CFDI"]);
                                    }
                                }
                                catch (Exception) { }

                                Newrow["UUID_ERP"] = DR["UUID_ERP"].ToString();
                                Newrow["UUID_SAT"] = DR["UUID_SAT"].ToString();
                                Newrow["RFC_CtaOrigen"] = DR["RFC_CtaOrigen"].ToString();
                                Newrow["Observaciones"] = DR["Observaciones"].ToString();
                                try
                                {
                                    // DBNull throws, and the empty catch leaves MontoPago unset
                                    // while the row is still added.
                                    Newrow["MontoPago"] = Convert.ToDouble(DR["MontoPago"]);
                                }
                                catch (Exception) { }

                                // These assignments write the same source values already written
                                // above, so they leave the row's content as it was.
                                Newrow["Correlacion_UUID_SAT"] = DR["Correlacion_UUID_SAT"].ToString();
                                Newrow["Folio_DocOrigen_SAT"] = DR["Folio_DocOrigen_SAT"].ToString();
                                Newrow["DoctoPago"] = DR["DoctoPago"].ToString();
                                Newrow["Folio"] = DR["Folio"].ToString();
                                Newrow["RazonSocial"] = DR["RazonSocial"].ToString();

                                // If FechaPago_DoctoERP fails to convert, the string copy from
                                // above stays in place and the NumParcialidad reassignment is
                                // skipped; its earlier value stays too.
                                try
                                {
                                    Newrow["FechaPago_DoctoERP"] = Convert.ToDateTime(DR["FechaPago_DoctoERP"]);
                                    Newrow["NumParcialidad"] = Convert.ToDouble(DR["NumParcialidad"]);
                                }
                                catch (Exception) { }
                               
                                Newrow["CodigoPostal"] = DR["CodigoPostal"].ToString();
                                // The row joins TablaTemporal next to the rows already loaded from
                                // lkbERPPagos; only rows reaching this line are new.
                                TablaTemporal.Rows.Add(Newrow);
                            }
                        }
                    }
                }

                CLS_EventLog.WriteToEventLog("Bulk insert a la tabla externa de ERP pagos", "CFDi de Nomina Para Empleados", EventLogEntryType.Information, "Comienza obtención de información ERP de pagos");

                // The whole TablaTemporal is passed, both the rows loaded from lkbERPPagos and the
                // ones added above; insertBulkExterna alone decides which of them are written.
                this.db.insertBulkExterna("lkbERPPagos", TablaTemporal, vConexion);
            }
            catch (Exception ex)
            {
                // The message is logged as an Error before rethrowing, so failures from any step
                // leave an event-log entry even when the caller ignores the exception.
                CLS_EventLog.WriteToEventLog(ex.Message, "CFDi de Nomina Para Empleados", EventLogEntryType.Error, "Comienza obtención de información ERP de pagos");

                throw new Exception(string.Format("Hay un problema en la opcion de obtener tabla externa ERP pago(compareERPPaymentTableWithExternalERPTable).\r\n\rDetalle: {0}", ex.Message));
            }
        }


        /// <summary>
        /// Returns the CREATE TABLE script for lkbERPPagos with 31 columns, as a StringBuilder the
        /// caller turns into a string. Apart from the three Date columns and three float columns
        /// (TipoCambio, NumParcialidad, MontoPago), every column is varchar. Values converted to
        /// numbers for the rest, such as Cta_AbonoST, go back to text in the table.
        /// </summary>
        public StringBuilder StrutureTableExternal()
        {
            // The constructor seeds the builder with the statement head, and AppendLine adds the
            // line break before the opening parenthesis.
            StringBuilder StrudctureTable = new StringBuilder("CREATE TABLE lkbERPPagos");
            StrudctureTable.AppendLine();
            StrudctureTable.AppendLine("( Cliente varchar(255),");
            StrudctureTable.AppendLine("Especialidad varchar(255),");
            StrudctureTable.AppendLine("RFC varchar(255),");
            StrudctureTable.AppendLine("Correlacion_UUID_CFDI varchar(255),");
            StrudctureTable.AppendLine("Correlacion_UUID_SAT varchar(255),");
            StrudctureTable.AppendLine("Folio_DocOrigen_SAT varchar(255),");
            StrudctureTable.AppendLine("DoctoPago varchar(255),");
            StrudctureTable.AppendLine("Serie varchar(255),");
            StrudctureTable.AppendLine("Folio varchar(255),");
            StrudctureTable.AppendLine("RazonSocial varchar(1000),");
            StrudctureTable.AppendLine("FechaPago_DoctoERP Date,");
            StrudctureTable.AppendLine("MetodoPago varchar(255),");
            StrudctureTable.AppendLine("Moneda varchar(255),");
            StrudctureTable.AppendLine("TipoCambio float,");
            StrudctureTable.AppendLine("NumParcialidad float,");
            StrudctureTable.AppendLine("ultActualizacion Date,");
            StrudctureTable.AppendLine("CURP varchar(255),");
            StrudctureTable.AppendLine("ModalidadPersona varchar(255),");
            StrudctureTable.AppendLine("CodigoPostal varchar(255),");
            StrudctureTable.AppendLine("FechaAltaERP Date,");
            StrudctureTable.AppendLine("Cta_Abono varchar(255),");
            StrudctureTable.AppendLine("Cta_AbonoST varchar(255),");
            StrudctureTable.AppendLine("Tit_Cta_Abono varchar(255),");
            StrudctureTable.AppendLine("Cta_Origen_Correlacion_UUID_CFDI varchar(255),");
            StrudctureTable.AppendLine("Cta_Origen_Correlacion_UUID_SAT varchar(255),");
            StrudctureTable.AppendLine("Folio_DocOrigen_CFDI varchar(255),");
            StrudctureTable.AppendLine("UUID_ERP varchar(255),");
            StrudctureTable.AppendLine("UUID_SAT varchar(255),");
            StrudctureTable.AppendLine("RFC_CtaOrigen varchar(255),");
            StrudctureTable.AppendLine("Observaciones varchar(255),");
            // The final column closes the parenthesis; there is no trailing comma or semicolon, so
            // the script is a single statement.
            StrudctureTable.AppendLine("MontoPago float)");
            return StrudctureTable;
        }

        /// <summary>
        /// Builds an in-memory table with payment column names. Columns added without a type
        /// default to string; TipoCambio, NumParcialidad, Cta_AbonoST, both Cta_Origen columns and
        /// Folio_DocOrigen_CFDI are Double. Unlike StrutureTableExternal, MontoPago here is a
        /// string column.
        /// </summary>
        public DataTable dtPruebaColumnas()
        {
            DataTable DT = new DataTable();

            DataColumn dc = DT.Columns.Add("Cliente");
            DataColumn dcEs = DT.Columns.Add("Especialidad");
            DataColumn dcRfc = DT.Columns.Add("RFC");
            DataColumn dcRfcmae = DT.Columns.Add("Correlacion_UUID_CFDI");
            // This column is spelled Folio_DocORigen_CFDI, as in the template field list, while a
            // separate Folio_DocOrigen_CFDI column of type Double is added further down.
            DataColumn dcEstatus = DT.Columns.Add("Folio_DocORigen_CFDI");
            DT.Columns.Add("Correlacion_UUID_SAT");
            DT.Columns.Add("Folio_DocOrigen_SAT");
            DT.Columns.Add("DoctoPago");
            DT.Columns.Add("Serie");
            DT.Columns.Add("Folio");
            DT.Columns.Add("RazonSocial");
            DT.Columns.Add("FechaPago_DoctoERP");
            DT.Columns.Add("MetodoPago");
            DT.Columns.Add("Moneda");
            DT.Columns.Add("TipoCambio", typeof(Double));
            DT.Columns.Add("NumParcialidad", typeof(Double));
            DT.Columns.Add("ultActualizacion");
            DT.Columns.Add("CURP");
            DT.Columns.Add("ModalidadPersona");
            DT.Columns.Add("CodigoPostal");
            DT.Columns.Add("FechaAltaERP");
            DT.Columns.Add("Cta_Abono");
            DT.Columns.Add("Cta_AbonoST", typeof(Double));
            DT.Columns.Add("Tit_Cta_Abono");
            DT.Columns.Add("Cta_Origen_Correlacion_UUID_CFDI", typeof(Double));
            DT.Columns.Add("Cta_Origen_Correlacion_UUID_SAT", typeof(Double));
            DT.Columns.Add("Folio_DocOrigen_CFDI", typeof(Double));
            DT.Columns.Add("UUID_ERP");
            DT.Columns.Add("UUID_SAT");
            DT.Columns.Add("RFC_CtaOrigen");
            DT.Columns.Add("Observaciones");
            DT.Columns.Add("MontoPago");
            return DT;
        }


    }


}
