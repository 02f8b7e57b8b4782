/*
 * Builds T-SQL script text from foreign-trade complement, order-number addendum and food-voucher
 * complement objects. None of the methods runs SQL; each returns a string for a caller to execute.
 * Every value is embedded as a literal: text goes through SqlText, and numbers are written
 * unquoted through their ToString. The methods share no state except the current user's initials,
 * read from GLOBAL.gUsuario. Each method catches every exception and still returns a string: the
 * foreign-trade and voucher builders return whatever they had built so far, and the addendum
 * builder returns a single SQL comment.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.DataLayer;
using LORVAVEX.PROCNASA;
using GLOBAL = LORVAVEX.PROCNASA.GLOBAL;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.ComercioExterior;
using System.Linq;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer
{
    public partial class CLS_gMaestraSAT_DAL : CLS_gMaestraDAL
    {
        /// <summary>
        /// Produces one script for all complements in the list. For each complement it emits a
        /// cleanup block and a header INSERT into ComercioExteriorTableName. All goods and their
        /// specific descriptions for every complement are collected separately and appended once,
        /// after the last header. The table-name parameters go inside square brackets as given.
        /// </summary>
        public string BuildComplementoComercioExterior(List<CLS_ComercioExteriorSATInfo> ComplementoComercioExteriorList, string ComercioExteriorTableName, string ComercioExtMercanciaTableName, string MercanciaDescEspecificaTableName)
        {
            // These objects only supply column names for the generated SQL; no values are read
            // from them.
            CLS_ComercioExteriorSATFieldNames newComercioExterior_Fields = new CLS_ComercioExteriorSATFieldNames();
            CLS_DomicilioEmisorSATFieldNames newDomicilioEmisor_Fields = new CLS_DomicilioEmisorSATFieldNames();
            CLS_MercanciaSATFieldNames newMercancia_Fields = new CLS_MercanciaSATFieldNames();
            CLS_DescripcionEspecificaSATFieldNames newDescripcionEspecifica_Fields = new CLS_DescripcionEspecificaSATFieldNames();
            CLS_PropietarioSATFieldNames newPropietario_Fields = new CLS_PropietarioSATFieldNames();
            CLS_EmisorSATFieldNames newEmisor_Fields = new CLS_EmisorSATFieldNames();
            CLS_ReceptorSATFieldNames newReceptor_Fields = new CLS_ReceptorSATFieldNames();
            CLS_DomicilioReceptorSATFieldNames newDomicilioReceptor_Fields = new CLS_DomicilioReceptorSATFieldNames();
            CLS_DestinatarioSATFieldNames newDestinatario_Fields = new CLS_DestinatarioSATFieldNames();
            CLS_DomicilioDestinatarioSATFieldNames newDomicilioDestinatario_Fields = new CLS_DomicilioDestinatarioSATFieldNames();

            // Holds the cleanup and header statements, one group per complement, followed by the
            // goods block at the end.
            StringBuilder ComplementoComercioExterior = new StringBuilder();
            // Accumulates goods across all complements. Its length doubles as the test for whether
            // the shared variables are declared yet.
            StringBuilder ComplementoComercioExteriorMercanciasDetalle = new StringBuilder();
            // Spans the whole call, so @NEWDETALLESID is declared at most once even when several
            // goods in different complements carry descriptions.
            bool declaredDetallesId = false;
            // An empty list returns an empty string. A null list throws inside this try; the
            // exception is swallowed and the empty builder also yields an empty string.
            try
            {
                //Validar que exista Complemento de Comercio Exterior
                if (ComplementoComercioExteriorList.Count <= 0)
                    return string.Empty;

                foreach (CLS_ComercioExteriorSATInfo newComercioExteriorTemp in ComplementoComercioExteriorList)
                {
                    // The cleanup block runs only when the object named by _DataBaseObjectName_
                    // exists at execution time, so a missing table skips it instead of failing.
                    ComplementoComercioExterior.AppendLine($"IF OBJECT_ID('{newComercioExterior_Fields._DataBaseObjectName_}') IS NOT NULL");
                    ComplementoComercioExterior.AppendLine($"BEGIN");
                    // Children are handled before parents: descriptions are flagged Activo = 0 and
                    // Borrado = 1 rather than deleted, then goods rows are deleted, then the
                    // header rows.
                    ComplementoComercioExterior.AppendLine($"    UPDATE [{MercanciaDescEspecificaTableName}] SET [Activo] = 0, Borrado = 1 WHERE [{newDescripcionEspecifica_Fields.OperacionId}] IN (SELECT [OperacionId] FROM [{ComercioExtMercanciaTableName}] WHERE [OperacionId] IN (SELECT [OperacionId] FROM [{ComercioExteriorTableName}]))");
                    ComplementoComercioExterior.AppendLine($"    DELETE [{ComercioExtMercanciaTableName}] WHERE [{newMercancia_Fields.OperacionId}] IN (SELECT [OperacionId] FROM [{ComercioExteriorTableName}])");
                    ComplementoComercioExterior.AppendLine($"    DELETE [{ComercioExteriorTableName}] WHERE [{newComercioExterior_Fields.OperacionId}] = '{newComercioExterior_Fields.OperacionId}'");
                    ComplementoComercioExterior.AppendLine($"END");

                    ComplementoComercioExterior.AppendLine($"INSERT INTO [{ComercioExteriorTableName}]");
                    ComplementoComercioExterior.AppendLine($"(");
                    ComplementoComercioExterior.AppendLine($"    [{newComercioExterior_Fields.Version}], [{newComercioExterior_Fields.MotivoTraslado}], [{newComercioExterior_Fields.TipoOperacion}], [{newComercioExterior_Fields.ClaveDePedimento}], [{newComercioExterior_Fields.CertificadoOrigen}], [{newComercioExterior_Fields.NumCertificadoOrigen}],");
                    ComplementoComercioExterior.AppendLine($"    [{newComercioExterior_Fields.NumeroExportadorConfiable}], [{newComercioExterior_Fields.Incoterm}], [{newComercioExterior_Fields.Subdivision}], [{newComercioExterior_Fields.Observaciones}], [{newComercioExterior_Fields.TipoCambioUSD}], [{newComercioExterior_Fields.TotalUSD}],");
                    ComplementoComercioExterior.AppendLine($"    [{newPropietario_Fields.PropietarioNumRegIdTrib}], [{newPropietario_Fields.ResidenciaFiscal}],");
                    ComplementoComercioExterior.AppendLine($"    [{newDestinatario_Fields.NumRegIdTrib}], [{newDestinatario_Fields.Rfc}], [{newDestinatario_Fields.Curp}], [{newDestinatario_Fields.Nombre}], [{newDomicilioDestinatario_Fields.Calle}], [{newDomicilioDestinatario_Fields.NumeroExterior}], [{newDomicilioDestinatario_Fields.NumeroInterior}], [{newDomicilioDestinatario_Fields.Colonia}], [{newDomicilioDestinatario_Fields.Localidad}],");
                    ComplementoComercioExterior.AppendLine($"    [{newDomicilioDestinatario_Fields.Referencia}], [{newDomicilioDestinatario_Fields.Municipio}], [{newDomicilioDestinatario_Fields.Estado}], [{newDomicilioDestinatario_Fields.Pais}], [{newDomicilioDestinatario_Fields.CodigoPostal}],");
                    ComplementoComercioExterior.AppendLine($"    [{newEmisor_Fields.Curp}], [{newDomicilioEmisor_Fields.Calle}], [{newDomicilioEmisor_Fields.NumeroExterior}], [{newDomicilioEmisor_Fields.NumeroInterior}], [{newDomicilioEmisor_Fields.Colonia}], [{newDomicilioEmisor_Fields.Localidad}],");
                    ComplementoComercioExterior.AppendLine($"    [{newDomicilioEmisor_Fields.Referencia}], [{newDomicilioEmisor_Fields.Municipio}], [{newDomicilioEmisor_Fields.Estado}], [{newDomicilioEmisor_Fields.Pais}], [{newDomicilioEmisor_Fields.CodigoPostal}],");
                    ComplementoComercioExterior.AppendLine($"    [{newReceptor_Fields.NumRegIdTrib}], [{newDomicilioReceptor_Fields.Calle}], [{newDomicilioReceptor_Fields.NumeroExterior}], [{newDomicilioReceptor_Fields.NumeroInterior}], [{newDomicilioReceptor_Fields.Colonia}], [{newDomicilioReceptor_Fields.Localidad}],");
                    ComplementoComercioExterior.AppendLine($"    [{newDomicilioReceptor_Fields.Referencia}], [{newDomicilioReceptor_Fields.Municipio}], [{newDomicilioReceptor_Fields.Estado}], [{newDomicilioReceptor_Fields.Pais}], [{newDomicilioReceptor_Fields.CodigoPostal}],");
                    ComplementoComercioExterior.AppendLine($"    [{newComercioExterior_Fields.OperacionId}], [{newComercioExterior_Fields.OperacionBookId}], [{newComercioExterior_Fields.OperacionGenericId}], [Iniciales]");
                    ComplementoComercioExterior.AppendLine($")");
                    // A null CertificadoOrigen or Subdivision is written as 0, while a null
                    // TipoCambioUSD or TotalUSD becomes SQL NULL. For example, TotalUSD 1500.25 is
                    // written as 1500.25 with no quotes.
                    ComplementoComercioExterior.Append($"VALUES ('{SqlText(newComercioExteriorTemp.Version)}', '{SqlText(newComercioExteriorTemp.MotivoTraslado)}', '{SqlText(newComercioExteriorTemp.TipoOperacion)}', '{SqlText(newComercioExteriorTemp.ClaveDePedimento)}', {(newComercioExteriorTemp.CertificadoOrigen == null ? 0 : newComercioExteriorTemp.CertificadoOrigen)}, '{SqlText(newComercioExteriorTemp.NumCertificadoOrigen)}',");
                    ComplementoComercioExterior.Append($"'{SqlText(newComercioExteriorTemp.NumeroExportadorConfiable)}', '{SqlText(newComercioExteriorTemp.Incoterm)}', {(newComercioExteriorTemp.Subdivision == null ? 0 : newComercioExteriorTemp.Subdivision)}, '{SqlText(newComercioExteriorTemp.Observaciones)}', {(newComercioExteriorTemp.TipoCambioUSD == null ? "NULL" : newComercioExteriorTemp.TipoCambioUSD.ToString())}, {(newComercioExteriorTemp.TotalUSD == null ? "NULL" : newComercioExteriorTemp.TotalUSD.ToString())},");
                    // Propietario, Destinatario, Emisor, Receptor and their Domicilio objects are
                    // dereferenced without null checks. A null one throws, and the catch below
                    // ends the build early.
                    ComplementoComercioExterior.Append($"'{SqlText(newComercioExteriorTemp.Propietario.NumRegIdTrib)}', '{SqlText(newComercioExteriorTemp.Propietario.ResidenciaFiscal)}',");
                    ComplementoComercioExterior.Append($"'{SqlText(newComercioExteriorTemp.Destinatario.NumRegIdTrib)}', '{SqlText(newComercioExteriorTemp.Destinatario.Rfc)}', '{SqlText(newComercioExteriorTemp.Destinatario.Curp)}','{SqlText(newComercioExteriorTemp.Destinatario.Nombre)}','{SqlText(newComercioExteriorTemp.Destinatario.Domicilio.Calle)}', '{SqlText(newComercioExteriorTemp.Destinatario.Domicilio.NumeroExterior)}','{SqlText(newComercioExteriorTemp.Destinatario.Domicilio.NumeroInterior)}', '{SqlText(newComercioExteriorTemp.Destinatario.Domicilio.Colonia)}','{SqlText(newComercioExteriorTemp.Destinatario.Domicilio.Localidad)}',");
                    ComplementoComercioExterior.Append($"'{SqlText(newComercioExteriorTemp.Destinatario.Domicilio.Referencia)}','{SqlText(newComercioExteriorTemp.Destinatario.Domicilio.Municipio)}','{SqlText(newComercioExteriorTemp.Destinatario.Domicilio.Estado)}','{SqlText(newComercioExteriorTemp.Destinatario.Domicilio.Pais)}','{SqlText(newComercioExteriorTemp.Destinatario.Domicilio.CodigoPostal)}',");
                    ComplementoComercioExterior.Append($"'{SqlText(newComercioExteriorTemp.Emisor.Curp)}', '{SqlText(newComercioExteriorTemp.Emisor.Domicilio.Calle)}', '{SqlText(newComercioExteriorTemp.Emisor.Domicilio.NumeroExterior)}', '{SqlText(newComercioExteriorTemp.Emisor.Domicilio.NumeroInterior)}', '{SqlText(newComercioExteriorTemp.Emisor.Domicilio.Colonia)}', '{SqlText(newComercioExteriorTemp.Emisor.Domicilio.Localidad)}',");
                    ComplementoComercioExterior.Append($"'{SqlText(newComercioExteriorTemp.Emisor.Domicilio.Referencia)}', '{SqlText(newComercioExteriorTemp.Emisor.Domicilio.Municipio)}', '{SqlText(newComercioExteriorTemp.Emisor.Domicilio.Estado)}', '{SqlText(newComercioExteriorTemp.Emisor.Domicilio.Pais)}', '{SqlText(newComercioExteriorTemp.Emisor.Domicilio.CodigoPostal)}',");
                    ComplementoComercioExterior.Append($"'{SqlText(newComercioExteriorTemp.Receptor.NumRegIdTrib)}', '{SqlText(newComercioExteriorTemp.Receptor.Domicilio.Calle)}', '{SqlText(newComercioExteriorTemp.Receptor.Domicilio.NumeroExterior)}', '{SqlText(newComercioExteriorTemp.Receptor.Domicilio.NumeroInterior)}', '{SqlText(newComercioExteriorTemp.Receptor.Domicilio.Colonia)}', '{SqlText(newComercioExteriorTemp.Receptor.Domicilio.Localidad)}',");
                    ComplementoComercioExterior.Append($"'{SqlText(newComercioExteriorTemp.Receptor.Domicilio.Referencia)}', '{SqlText(newComercioExteriorTemp.Receptor.Domicilio.Municipio)}', '{SqlText(newComercioExteriorTemp.Receptor.Domicilio.Estado)}', '{SqlText(newComercioExteriorTemp.Receptor.Domicilio.Pais)}', '{SqlText(newComercioExteriorTemp.Receptor.Domicilio.CodigoPostal)}',");
                    // OperacionId is inserted as NULL, OperacionBookId and OperacionGenericId as
                    // 0, and Iniciales comes from the logged-in user.
                    ComplementoComercioExterior.Append($"NULL, {0}, {0}, '{SqlText(GLOBAL.gUsuario.Iniciales)}'");
                    ComplementoComercioExterior.AppendLine($")");

                    // This throw is caught by the method's own empty catch, so the returned text
                    // keeps the headers built so far but has no goods block at all. For example,
                    // if the second of two complements has no goods, the result holds both
                    // cleanups and both header INSERTs, but not the first complement's goods.
                    if (newComercioExteriorTemp.Mercancias.Count <= 0)
                        throw new Exception("No existe ninguna mercancia asociada");

                    // Declared once, ahead of the first goods loop, so every good can
                    // reassign it.
                    if (ComplementoComercioExteriorMercanciasDetalle.Length == 0)
                    {
                        // T-SQL rejects declaring the same variable twice in one batch. These
                        // declarations are therefore written only on the first pass, when the
                        // detail builder is still empty.
                        ComplementoComercioExteriorMercanciasDetalle.AppendLine($"DECLARE @NEWID UNIQUEIDENTIFIER");
                        ComplementoComercioExteriorMercanciasDetalle.AppendLine($"DECLARE @NEWMERCANCIAID UNIQUEIDENTIFIER");
                    }

                    foreach (CLS_MercanciaSATInfo Mercancia in newComercioExteriorTemp.Mercancias)
                    {
                        // Each good gets a fresh id in @NEWID. Its description rows below use the
                        // same variable as their MercanciaId, which links them to the good
                        // inserted just before them.
                        ComplementoComercioExteriorMercanciasDetalle.AppendLine($"SELECT @NEWID = NEWID()");
                        ComplementoComercioExteriorMercanciasDetalle.AppendLine($"INSERT INTO [{ComercioExtMercanciaTableName}]");
                        ComplementoComercioExteriorMercanciasDetalle.AppendLine($"(");
                        ComplementoComercioExteriorMercanciasDetalle.AppendLine($"    [MercanciaId], [{newMercancia_Fields.NoIdentificacion}], [{newMercancia_Fields.FraccionArancelaria}], [{newMercancia_Fields.UnidadAduana}], [{newMercancia_Fields.CantidadAduana}],");
                        ComplementoComercioExteriorMercanciasDetalle.AppendLine($"    [{newMercancia_Fields.ValorUnitarioAduana}], [{newMercancia_Fields.ValorDolares}], [{newMercancia_Fields.OperacionId}], [Iniciales]");
                        ComplementoComercioExteriorMercanciasDetalle.AppendLine($")");
                        // CantidadAduana, ValorUnitarioAduana and ValorDolares are written
                        // unquoted. Goods are inserted with a NULL OperacionId.
                        ComplementoComercioExteriorMercanciasDetalle.Append($"VALUES(@NEWID,'{SqlText(Mercancia.NoIdentificacion)}','{SqlText(Mercancia.FraccionArancelaria)}','{SqlText(Mercancia.UnidadAduana)}', {Mercancia.CantidadAduana},");
                        ComplementoComercioExteriorMercanciasDetalle.Append($"{Mercancia.ValorUnitarioAduana},{Mercancia.ValorDolares},NULL, '{SqlText(GLOBAL.gUsuario.Iniciales)}'");
                        ComplementoComercioExteriorMercanciasDetalle.AppendLine($")");

                        if ((Mercancia.DescripcionesEspecificas.Count > 0))
                        {
                            // Written the first time any good with descriptions is reached, then
                            // never again in this call.
                            if (!declaredDetallesId)
                            {
                                ComplementoComercioExteriorMercanciasDetalle.AppendLine($"DECLARE @NEWDETALLESID UNIQUEIDENTIFIER");
                                declaredDetallesId = true;
                            }
                            foreach (CLS_DescipcionEspecificaSATInfo DescripcionEspecifica in Mercancia.DescripcionesEspecificas)
                            {
                                // Uses Append rather than AppendLine, so the opening parenthesis
                                // lands on the same line as the table name.
                                ComplementoComercioExteriorMercanciasDetalle.Append($"INSERT INTO [{MercanciaDescEspecificaTableName}]");
                                ComplementoComercioExteriorMercanciasDetalle.AppendLine($"(");
                                ComplementoComercioExteriorMercanciasDetalle.AppendLine($"    [MarcaDescEspId], [MercanciaId], [{newDescripcionEspecifica_Fields.Marca}],");
                                ComplementoComercioExteriorMercanciasDetalle.AppendLine($"    [{newDescripcionEspecifica_Fields.Modelo}], [{newDescripcionEspecifica_Fields.SubModelo}], [{newDescripcionEspecifica_Fields.NumeroSerie}],");
                                ComplementoComercioExteriorMercanciasDetalle.AppendLine($"    [{newDescripcionEspecifica_Fields.OperacionId}], [Iniciales]");
                                ComplementoComercioExteriorMercanciasDetalle.AppendLine($")");
                                // Each description row gets its own NEWID() key and points to its
                                // good through @NEWID. Its OperacionId is NULL.
                                ComplementoComercioExteriorMercanciasDetalle.Append($"VALUES (NEWID(),@NEWID,'{SqlText(DescripcionEspecifica.Marca)}','{SqlText(DescripcionEspecifica.Modelo)}','{SqlText(DescripcionEspecifica.SubModelo)}','{SqlText(DescripcionEspecifica.NumeroSerie)}', NULL,'{SqlText(GLOBAL.gUsuario.Iniciales)}')");
                                ComplementoComercioExteriorMercanciasDetalle.AppendLine($"");
                            }
                        }
                    }
                }
                // The goods block is placed between banner comments after every header. For two
                // complements with two and one goods, the script reads: cleanup 1, header 1,
                // cleanup 2, header 2, banner, DECLAREs, then the three goods with their
                // descriptions.
                ComplementoComercioExterior.AppendLine(string.Format(@"/******************* Inicio Complemento Comercio Exterior ***********************/
                                            {0}
                                            /******************** Fin Complemento Comercio Exterior ************************/", ComplementoComercioExteriorMercanciasDetalle));
            }
            catch (Exception)
            {
            }
            // On any exception this still returns the partial text. Only the null or empty list
            // case yields an empty string.
            return ComplementoComercioExterior.ToString();
        }


        /// <summary>
        /// Builds an INSERT of the UUID and order number, followed by an UPDATE that stamps the
        /// user's initials and copies numOrden into TipoInformacion for every row with that UUID.
        /// </summary>
        public string BuildAddendanumOrden(CLS_AddendaNumOrden_Info AddendanumOrden, string TableAddendanumOrden)
        {
            StringBuilder addendanumOrden = new StringBuilder();
            try
            {
                addendanumOrden.AppendLine("");
                // Session options are emitted ahead of the statements so the script runs with
                // ANSI_NULLS and QUOTED_IDENTIFIER switched on.
                addendanumOrden.AppendLine("SET ANSI_NULLS ON");
                addendanumOrden.AppendLine("SET QUOTED_IDENTIFIER ON");
                addendanumOrden.AppendLine("INSERT INTO [" + TableAddendanumOrden + "](UUID,numOrden) VALUES ('" + SqlText(AddendanumOrden.UUID) + "', '" + SqlText(AddendanumOrden.numOrden) + "')");
                addendanumOrden.AppendLine("UPDATE [" + TableAddendanumOrden + "] SET [Iniciales] = '" + SqlText(GLOBAL.gUsuario.Iniciales) + "',TipoInformacion = '" + SqlText(AddendanumOrden.numOrden) + "' WHERE [UUID] = '" + SqlText(AddendanumOrden.UUID) + "'");
                // An empty block comment marks the end of this section in the combined script.
                addendanumOrden.AppendLine("/**/");
            }
            catch (Exception ex)
            {
                // Anything already built is discarded, so the caller gets only the error comment
                // and never a half-built statement.
                addendanumOrden.Clear();
                // The reason is chosen in order: a null AddendanumOrden reports that, a non-blank
                // table name appends the exception message, and otherwise the table is reported as
                // empty. The whole line is a SQL comment, so it runs as a no-op.
                addendanumOrden.AppendLine("/******** no se pudo construir los datos de la addendum" + (AddendanumOrden == null ? " AddendanumOrden = null" : (!string.IsNullOrWhiteSpace(TableAddendanumOrden) ? " " + ex.Message : " TableAddendanumOrden vacia")) + " ********/");
            }
            return addendanumOrden.ToString();
        }

        /// <summary>
        /// Replaces the voucher header row for the UUID and writes one detail row keyed by a fresh
        /// generated id. Each entry in Detalles is applied to that same detail row.
        /// </summary>
        public string BuildComplementoValesDeDespensa(CLS_ValesDeDespensa_Info ValesDeDespensa, string TableValesDeDespensa, string TableValesDeDespensaDET)
        {
            StringBuilder ValesDeDespensaAddendum = new StringBuilder();
            try
            {
                ValesDeDespensaAddendum.AppendLine("");
                ValesDeDespensaAddendum.AppendLine("SET ANSI_NULLS ON");
                ValesDeDespensaAddendum.AppendLine("SET QUOTED_IDENTIFIER ON");
                // Deleting by UUID before inserting lets the script run again for the same voucher
                // without leaving a second header row.
                ValesDeDespensaAddendum.AppendLine("DELETE [" + TableValesDeDespensa + "] WHERE [UUID] = '" + SqlText(ValesDeDespensa.UUID) + "'");
                ValesDeDespensaAddendum.AppendLine("INSERT INTO [" + TableValesDeDespensa + "](UUID) VALUES ('" + SqlText(ValesDeDespensa.UUID) + "')");
                // The fresh id is the detail row's key. The INSERT and every UPDATE in the loop
                // target the row through this variable.
                ValesDeDespensaAddendum.AppendLine("DECLARE @_NEWIDVD UNIQUEIDENTIFIER");
                ValesDeDespensaAddendum.AppendLine("SELECT @_NEWIDVD = NEWID()");
                ValesDeDespensaAddendum.AppendLine("UPDATE [" + TableValesDeDespensa + "] SET [Iniciales] = '" + SqlText(GLOBAL.gUsuario.Iniciales) + "',[version] = '" + SqlText(ValesDeDespensa.version) + "',[tipooperacion] = '" + SqlText(ValesDeDespensa.tipoOperacion) + "', [registroPatronal] = '" + SqlText(ValesDeDespensa.registroPatronal) + "',[numeroDeCuenta] = '" + SqlText(ValesDeDespensa.numeroDeCuenta) + "',[total] = '" + SqlText(ValesDeDespensa.total) + "' WHERE [UUID] = '" + SqlText(ValesDeDespensa.UUID) + "'");
                ValesDeDespensaAddendum.AppendLine("INSERT INTO [" + TableValesDeDespensaDET + "] (UUID) VALUES (@_NEWIDVD)");
                // Every pass updates the same single row, so with several details the row ends up
                // holding the values of the last one. A null Detalles throws, and the text built
                // so far is returned without the closing marker.
                foreach (CLS_ValesDeDespensaDET_Info ValesDeDetalle in ValesDeDespensa.Detalles)
                {
                    // fecha goes through Convert.ToDateTime and is formatted month first. A null
                    // fecha becomes DateTime.MinValue, and importe is written unquoted.
                    ValesDeDespensaAddendum.AppendLine("UPDATE [" + TableValesDeDespensaDET + "] SET [Iniciales] = '" + SqlText(GLOBAL.gUsuario.Iniciales) + "',[identificador] = '" + SqlText(ValesDeDetalle.identificador) + "', [fecha] = '" + Convert.ToDateTime(ValesDeDetalle.fecha).ToString("MM/dd/yyyy") + "', [rfc] = '" + SqlText(ValesDeDetalle.rfc) + "', [curp] = '" + SqlText(ValesDeDetalle.curp) + "', [nombre] = '" + SqlText(ValesDeDetalle.nombre) + "', [numSeguridadSocial] = '" + SqlText(ValesDeDetalle.numSeguridadSocial) + "', [importe] = " + ValesDeDetalle.importe + " WHERE [UUID] = @_NEWIDVD");
                }
                ValesDeDespensaAddendum.AppendLine("/**/");
            }
            catch (Exception)
            {

            }
            return ValesDeDespensaAddendum.ToString();
        }

        /// <summary>
        /// Prepares a value for a single-quoted SQL literal by doubling each quote, so O'Neil
        /// becomes O''Neil. Null becomes an empty string, which ends up as '' rather than SQL NULL.
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }
    }
}
