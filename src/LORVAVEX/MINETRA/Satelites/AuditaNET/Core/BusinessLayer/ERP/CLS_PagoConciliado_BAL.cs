/*
 * Reconciles ERP payments against the SAT downloads, as the method messages describe, through one
 * CLS_PagoConciliado_DAL instance built in the constructor; its ConnectionString and CallBack are
 * exposed here as pass-through properties. One group of methods describes the reconciled-payments
 * book as a template of header and body fields. Another forwards reconciliation, verification,
 * deletion and message-update calls unchanged to the data layer. The query methods look up a
 * report through CLS_ReportBAL, fill a Hashtable of procedure parameters and join paired detail
 * and totals tables with a DataRelation. The GetOrCreate methods register the report definitions
 * those queries later read.
 */
using System;
using System.Data;
using System.Collections;
using System.Data.SqlClient;
using System.Collections.Generic;

using LORVAVEX.PROCNASA.BackgroundTask;
using LORVAVEX.PROCNASA.Reports;
using LORVAVEX.MINETRA.CoreFoundation.Deamon.ConsoleApp;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;

using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.ERP;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.ERP
{
    /// <summary>
    /// Holds no state besides the data-access object, which it reuses for every call. Every method
    /// wraps its work in try/catch and rethrows a plain Exception built from a Spanish context
    /// phrase and the inner message. Callers therefore receive neither the original exception type
    /// nor its stack trace, only the combined text.
    /// </summary>
    public class CLS_PagoConciliado_BAL
    {
        /// <summary>
        /// Assigned once in the constructor and never replaced, so a connection string or callback
        /// set through this class stays in effect for all later calls. The default(...) initializer
        /// is null and is overwritten before any method can run.
        /// </summary>
        private CLS_PagoConciliado_DAL moDataAccess = default( CLS_PagoConciliado_DAL );

        /// <summary>
        /// Same text as the version literal set in GetBookStructure. That method writes the literal
        /// rather than reading this constant, so a version change has to be made in both places.
        /// </summary>
        public const string TemplateVersion = "1.0.0.5";
        /// <summary>
        /// Matches the book name and description literals in GetBookStructure, which are likewise
        /// written out there instead of reading this constant.
        /// </summary>
        public const string BookName = "PagosConciliados";
        /// <summary>
        /// Key of the conciliation report, used in several ways.
        /// GetOrCreateReportPagosERPConciliados saves the report under this name, and the
        /// conciliation and manual-conciliation queries look it up by it. The text also travels as
        /// a parameter value: it is the RFC question's default and the detail selector in
        /// GetConciliacionPagos, which appends "TOTALES" for the totals table.
        /// </summary>
        public const string ReporteConciliacion = "ReporteConciliacionPagosERP";
        /// <summary>
        /// Report key saved by GetOrCreateReportPagosERPNoEmitidos and looked up by
        /// GetReportPagosERPNoEmitidos to find the stored procedure it runs.
        /// </summary>
        public const string ReporteNoEmitidos = "ReportePagosERPNoEmitidos";
        /// <summary>
        /// Report key saved by GetOrCreateReportPagosERPEstatusRFC and read by GetEstatusPagos and
        /// GetDetallesEstatusDePago, which share its stored procedure.
        /// </summary>
        public const string ReporteEstatusRFC = "ReporteEstatusRFCPagosERP";

        /// <summary>
        /// Only creates the data-access object. The connection string and callback keep the data
        /// layer's defaults until the properties below assign them.
        /// </summary>
        public CLS_PagoConciliado_BAL() {
            moDataAccess = new CLS_PagoConciliado_DAL();
        }

        /// <summary>
        /// Reads and writes the value held by the data-access object. Nothing is cached here, so a
        /// change takes effect on the next call of any method.
        /// </summary>
        public string ConnectionString {
            get {
                return moDataAccess.ConnectionString;
            }
            set {
                moDataAccess.ConnectionString = value;
            }
        }

        /// <summary>
        /// Forwards the background callback to the data-access object in the same way; when and how
        /// it is invoked is decided by the data layer.
        /// </summary>
        public CLS_BackgroundCallBack CallBack {
            get {
                return moDataAccess.CallBack;
            }
            set {
                moDataAccess.CallBack = value;
            }
        }

        //---------------------------------------------------------------------------------------
        // Method: GetBookStructure
        // Summary: Obtiene la estructura correspondiente a la plantilla de pagos
        //--------------------------------------------------------------------------------------------
        public CLS_BookStructure GetBookStructure ( string AssemblyName ) {
            try {
                // Book metadata is created with an active status; its name and description use the
                // same literal as BookName.
                CLS_BookInfo loBookInfo = new CLS_BookInfo();
                loBookInfo.Name = "PagosConciliados";
                loBookInfo.Description = "PagosConciliados";
                loBookInfo.Status = CLS_BookInfo.eStatus.Activo;

                CLS_Template loTemplate = new CLS_Template();
                // Version literal equal to TemplateVersion.
                loTemplate.Version = "1.0.0.5";
                loTemplate.Description = "PagosConciliados";
                // Fields come from GetTemplateFields, rebuilt on every call. An exception there is
                // already wrapped once and is wrapped again by the catch below.
                loTemplate.Fields = GetTemplateFields();
                
                // The book name is passed again as the third argument, next to the caller's
                // assembly name, the book info and the template built above.
                return new CLS_BookStructure( AssemblyName, loBookInfo, "PagosConciliados", loTemplate );
            }
            catch ( Exception ex ) {
                // A format of "{0}" adds no context, so the rethrown message reads exactly as the
                // inner one, without its type or stack trace.
                throw new Exception( string.Format( "{0}", ex.Message ) );
            }
        }

        /// <summary>
        /// Returns a new ordered collection on each call: first the header fields (section 'H),
        /// then the body fields (section 'B'). Every field gets width 112 and ActualizaChecka set
        /// to true. Length is assigned only for some entries; those without it keep whatever
        /// CLS_Template_Fields defaults to. Several names, such as P_NoDocumentoPago, DR_Moneda,
        /// P_EstatusSAT, Error_v3, Comentario and Completado, appear in both sections, each with
        /// its own settings.
        /// </summary>
        public CLS_Template_Field_Collection GetTemplateFields() {
            try {
                CLS_Template_Field_Collection loTemplateFields = new CLS_Template_Field_Collection();
                // Reused for every entry, and each block assigns a fresh instance before setting
                // values. Since the type accepts null it is a reference type, so re-adding one
                // object would put a single shared field, holding only the last values, into the
                // collection several times.
                CLS_Template_Fields field = null;

                field = new CLS_Template_Fields();
                // char.Parse on a one-character string yields that character, here 'H', the
                // section code shared by all header fields.
                field.SectionType = char.Parse( "H");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
                field.FieldName = "P_NoDocumentoPago";
                field.Description = "NO. DOCUMENTO PAGO";
                // Header fields are stacked in one column at X 5, and most step Coord_Y by 21 and
                // TabIndex by 4. For example, the fourth field, P_Caja, sits at Y 63 (3 × 21) with
                // TabIndex 12 (3 × 4).
                field.Coord_Y = 0;
                field.Coord_X = 5;
                field.TabIndex = 0;
                // Length varies per field (100 here, 30 for the payment date, 300 for the bank
                // account), while the width of 112 is the same for every field.
                field.Length = 100;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "H");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
                field.FieldName = "P_FechaPago";
                field.Description = "P_FechaPago";
                field.Coord_Y = 21;
                field.Coord_X = 5;
                field.TabIndex = 4;
                field.Length = 30;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "H");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
                field.FieldName = "P_Supervisor";
                field.Description = "P_Supervisor";
                field.Coord_Y = 42;
                field.Coord_X = 5;
                field.TabIndex = 8;
                field.Length = 100;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "H");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
                field.FieldName = "P_Caja";
                field.Description = "P_Caja";
                field.Coord_Y = 63;
                field.Coord_X = 5;
                field.TabIndex = 12;
                field.Length = 30;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "H");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
                field.FieldName = "P_CuentaBanco";
                field.Description = "P_CuentaBanco";
                field.Coord_Y = 84;
                field.Coord_X = 5;
                field.TabIndex = 16;
                field.Length = 300;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "H");
                // Numeric field: no Length is assigned, unlike the text boxes around it.
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX_NUMERIC;
                field.FieldName = "P_Importe";
                field.Description = "P_Importe";
                field.Coord_Y = 105;
                field.Coord_X = 5;
                field.TabIndex = 20;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "H");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
                field.FieldName = "P_Concepto";
                field.Description = "P_Concepto";
                field.Coord_Y = 126;
                field.Coord_X = 5;
                field.TabIndex = 24;
                field.Length = 20;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "H");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
                field.FieldName = "P_Orden";
                field.Description = "P_Orden";
                field.Coord_Y = 147;
                field.Coord_X = 5;
                field.TabIndex = 28;
                field.Length = 20;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "H");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
                field.FieldName = "P_TipoDoc";
                field.Description = "P_TipoDoc";
                field.Coord_Y = 168;
                field.Coord_X = 5;
                field.TabIndex = 32;
                field.Length = 100;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "H");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
                field.FieldName = "DR_NumeroOperacion";
                field.Description = "DR_NumeroOperacion";

                field.Coord_Y = 168;
                field.Coord_X = 5;
                field.TabIndex = 32;
                field.Length = 100;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "H");
                // Date fields, like most numeric and checkbox entries in this method, carry no
                // Length.
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_DATE;
                field.FieldName = "DR_FechaPago";
                field.Description = "DR_FechaPago";
                field.Coord_Y = 189;
                field.Coord_X = 5;
                field.TabIndex = 36;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "H");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_DATE;
                field.FieldName = "DR_FechaDeposito";
                field.Description = "DR_FechaDeposito";
                field.Coord_Y = 210;
                field.Coord_X = 5;
                field.TabIndex = 40;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "H");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
                field.FieldName = "P_RFC";
                field.Description = "P_RFC";
                field.Coord_Y = 231;
                field.Coord_X = 5;
                field.TabIndex = 44;
                field.Length = 100;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "H");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
                field.FieldName = "P_Titular";
                field.Description = "P_Titular";
                field.Coord_Y = 252;
                field.Coord_X = 5;
                field.TabIndex = 48;
                field.Length = 100;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "H");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
                field.FieldName = "DR_Moneda";
                field.Description = "DR_Moneda";
                field.Coord_Y = 273;
                field.Coord_X = 5;
                field.TabIndex = 52;
                field.Length = 50;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "H");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
                field.FieldName = "P_NoCliente";
                field.Description = "P_NoCliente";
                field.Coord_Y = 294;
                field.Coord_X = 5;
                field.TabIndex = 56;
                field.Length = 30;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "H");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
                field.FieldName = "P_NombreCliente";
                field.Description = "P_NombreCliente";
                field.Coord_Y = 315;
                field.Coord_X = 5;
                field.TabIndex = 60;
                field.Length = 30;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "H");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
                field.FieldName = "P_DireccionCliente";
                field.Description = "P_DireccionCliente";
                field.Coord_Y = 336;
                field.Coord_X = 5;
                field.TabIndex = 64;
                field.Length = 300;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "H");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
                field.FieldName = "P_TelefonoCliente";
                field.Description = "P_TelefonoCliente";
                field.Coord_Y = 357;
                field.Coord_X = 5;
                field.TabIndex = 68;
                field.Length = 50;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "H");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
                field.FieldName = "P_Comision";
                field.Description = "P_Comision";
                field.Coord_Y = 378;
                field.Coord_X = 5;
                field.TabIndex = 72;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "H");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
                field.FieldName = "P_PagoNeto";
                field.Description = "P_PagoNeto";
                field.Coord_Y = 399;
                field.Coord_X = 5;
                field.TabIndex = 76;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "H");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
                field.FieldName = "P_Notas";
                field.Description = "P_Notas";
                field.Coord_Y = 420;
                field.Coord_X = 5;
                field.TabIndex = 80;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "H");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
                field.FieldName = "P_OrigenPago";
                field.Description = "P_OrigenPago";
                field.Coord_Y = 441;
                field.Coord_X = 5;
                field.TabIndex = 84;
                field.Length = 100;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "H");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_DATE;
                field.FieldName = "P_FechaRegistro";
                field.Description = "P_FechaEmision";

                field.Coord_Y = 441;
                field.Coord_X = 5;
                field.TabIndex = 84;
                field.Length = 100;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "H");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_DATE;
                field.FieldName = "P_FechaEmisionOriginal";
                field.Description = "P_FechaEmisionOriginal";
                field.Coord_Y = 462;
                field.Coord_X = 5;
                field.TabIndex = 88;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "H");
                // First of the header checkboxes; they continue the Y and tab steps of the text
                // boxes (Y 483, 504, 525, 546 with TabIndex 92 to 104).
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_CHECKBOX;
                field.FieldName = "P_EstatusSAT";
                field.Description = "P_EstatusSAT";
                field.Coord_Y = 483;
                field.Coord_X = 5;
                field.TabIndex = 92;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "H");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_CHECKBOX;
                field.FieldName = "P_EstatusDatosCorrectos";
                field.Description = "P_EstatusDatosCorrectos";
                field.Coord_Y = 504;
                field.Coord_X = 5;
                field.TabIndex = 96;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "H");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_CHECKBOX;
                field.FieldName = "P_RepetidoADP";
                field.Description = "P_RepetidoADP";
                field.Coord_Y = 525;
                field.Coord_X = 5;
                field.TabIndex = 100;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "H");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_CHECKBOX;
                field.FieldName = "P_ExentoIVA";
                field.Description = "P_ExentoIVA";
                field.Coord_Y = 546;
                field.Coord_X = 5;
                field.TabIndex = 104;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "H");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
                field.FieldName = "P_UUID";
                field.Description = "P_UUID";
                field.Coord_Y = 567;
                field.Coord_X = 5;
                field.TabIndex = 108;
                // The UUID text box allows 1000 characters; only the entries set to 2000 allow
                // more.
                field.Length = 1000;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "H");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
                field.FieldName = "MensajeSAT";
                field.Description = "MensajeSAT";
                field.Coord_Y = 588;
                field.Coord_X = 5;
                field.TabIndex = 112;
                field.Length = 20;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "H");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
                field.FieldName = "Error_v3";
                field.Description = "Error_v3";
                field.Coord_Y = 609;
                field.Coord_X = 5;
                field.TabIndex = 116;
                // 2000 is the largest Length used anywhere in the template, shared by Error_v3,
                // Comentario and several checkbox entries.
                field.Length = 2000;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "H");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_CHECKBOX;
                field.FieldName = "Completado";
                field.Description = "Completado";
                field.Coord_Y = 630;
                field.Coord_X = 5;
                field.TabIndex = 120;
                field.Length = 2000;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "H");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_CHECKBOX;
                field.FieldName = "Duplicado";
                field.Description = "Duplicado";
                field.Coord_Y = 630;
                field.Coord_X = 5;
                field.TabIndex = 120;
                field.Length = 2000;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "H");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_CHECKBOX;
                field.FieldName = "Aprobado";
                field.Description = "Aprobado";
                field.Coord_Y = 630;
                field.Coord_X = 5;
                field.TabIndex = 120;
                field.Length = 2000;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "H");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_CHECKBOX;
                field.FieldName = "Anulado";
                field.Description = "Anulado";
                field.Coord_Y = 630;
                field.Coord_X = 5;
                field.TabIndex = 120;
                field.Length = 2000;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "H");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_CHECKBOX;
                field.FieldName = "ComparadoLinea";
                field.Description = "ComparadoLinea";
                field.Coord_Y = 630;
                field.Coord_X = 5;
                field.TabIndex = 120;
                field.Length = 2000;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "H");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
                field.FieldName = "Comentario";
                field.Description = "Comentario";
                field.Coord_Y = 651;
                field.Coord_X = 5;
                field.TabIndex = 124;
                field.Length = 2000;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "H");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_CHECKBOX;
                field.FieldName = "NoDescargado";
                field.Description = "NoDescargado";
                field.Coord_Y = 651;
                field.Coord_X = 5;
                field.TabIndex = 148;
                field.Length = 50;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                // Body section starts here. From this entry on, fields use section 'B' and set no
                // Coord_X, Coord_Y or TabIndex, so their placement is left to whatever reads the
                // template.
                field.SectionType = char.Parse( "B");
                // TotalSaldo is the only calculated field in the template; this method sets only
                // its type, name and sizes, with no formula.
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_CALCULATED;
                field.FieldName = "TotalSaldo";
                field.Description = "TotalSaldo";
                field.Length = 100;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "B");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
                field.FieldName = "DR_UUID";
                field.Description = "DR_UUID";
                field.Length = 100;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "B");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
                field.FieldName = "DR_MetodoPago";
                field.Description = "DR_MetodoPago";
                field.Length = 100;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "B");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
                // Body copy of the payment document number, here with Length 50 where the header
                // entry uses 100.
                field.FieldName = "P_NoDocumentoPago";
                field.Description = "P_NoDocumentoPago";
                field.Length = 50;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "B");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
                field.FieldName = "DR_NoParcialidad";
                field.Description = "DR_NoParcialidad";
                field.Length = 20;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "B");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_DATE;
                field.FieldName = "DR_TipoCambio";
                field.Description = "DR_TipoCambio";
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "B");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
                field.FieldName = "DR_MonedaP";
                field.Description = "DR_MonedaP";
                field.Length = 20;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "B");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
                field.FieldName = "DR_Moneda";
                field.Description = "DR_Moneda";
                field.Length = 20;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "B");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
                field.FieldName = "DR_FormaPago";
                field.Description = "DR_FormaPago";
                field.Length = 100;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "B");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
                field.FieldName = "DR_UUIDIncorrectas";
                field.Description = "DR_UUIDIncorrectas";
                field.Length = 200;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "B");
                // Numeric body fields, this one and the next, set no Length.
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX_NUMERIC;
                field.FieldName = "DR_FacturaCanceladaSAT";
                field.Description = "DR_FacturaCanceladaSAT";
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "B");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX_NUMERIC;
                field.FieldName = "DR_FacturaNoEncontradaEnSAT";
                field.Description = "DR_FacturaNoEncontradaEnSAT";
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "B");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_DATE;
                field.FieldName = "DR_PagoUsoCFDICambioParidaidad";
                field.Description = "DR_PagoUsoCFDICambioParidaidad";
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "B");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_DATE;
                field.FieldName = "DR_PagoUsoCFDICambioParidaidadSAT";
                field.Description = "DR_PagoUsoCFDICambioParidaidadSAT";
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "B");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_DATE;
                field.FieldName = "DR_ComparadoLinea";
                field.Description = "DR_ComparadoLinea";
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "B");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
                field.FieldName = "DR_UUID_MetodoPagoDiferente";
                field.Description = "DR_UUID_MetodoPagoDiferente";
                field.Length = 1000;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "B");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
                field.FieldName = "DR_Mensaje";
                field.Description = "DR_Mensaje";
                field.Length = 50;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "B");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
                field.FieldName = "DR_EstatusSAT";
                field.Description = "DR_EstatusSAT";
                field.Length = 20;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "B");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
                field.FieldName = "DR_Error_v3";
                field.Description = "DR_Error_v3";
                field.Length = 20;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "B");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_DATE;
                field.FieldName = "DR_MensajeSAT";
                field.Description = "DR_MensajeSAT";
                field.Length = 20;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "B");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_DATE;
                field.FieldName = "DR_EstadoSolicitudCancelacion";
                field.Description = "DR_EstadoSolicitudCancelacion";
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "B");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_DATE;
                field.FieldName = "DR_EstatusDatosCorrectos";
                field.Description = "DR_EstatusDatosCorrectos";
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "B");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_DATE;
                field.FieldName = "DR_RFC";
                field.Description = "DR_RFC";
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "B");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_DATE;
                field.FieldName = "DR_Titular";
                field.Description = "DR_Titular";
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                // The header status checkboxes reappear in the body under the same names, and the
                // pattern continues through Completado.
                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "B");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_CHECKBOX;
                field.FieldName = "P_EstatusSAT";
                field.Description = "P_EstatusSAT";
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "B");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_CHECKBOX;
                field.FieldName = "P_EstatusDatosCorrectos";
                field.Description = "P_EstatusDatosCorrectos";
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "B");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_CHECKBOX;
                field.FieldName = "P_RepetidoADP";
                field.Description = "P_RepetidoADP";
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "B");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
                field.FieldName = "Error_v3";
                field.Description = "Error_v3";
                field.Length = 2000;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "B");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
                field.FieldName = "Comentario";
                field.Description = "Comentario";
                field.Length = 2000;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "B");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_CHECKBOX;
                field.FieldName = "Completado";
                field.Description = "Completado";
                field.Length = 2000;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "B");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_CHECKBOX;
                field.FieldName = "DR_Duplicado";
                field.Description = "DR_Duplicado";
                field.Length = 2000;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "B");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_CHECKBOX;
                field.FieldName = "DR_Aprobado";
                field.Description = "DR_Aprobado";
                field.Length = 2000;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "B");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_CHECKBOX;
                field.FieldName = "DR_Anulado";
                field.Description = "DR_Anulado";
                field.Length = 2000;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "B");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
                field.FieldName = "DR_Comentario";
                field.Description = "DR_Comentario";
                field.Length = 2000;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                field = new CLS_Template_Fields();
                field.SectionType = char.Parse( "B");
                field.FieldType = CLS_Template_Fields.FIELD_TYPE_CHECKBOX;
                field.FieldName = "DR_NoDescargado";
                field.Description = "DR_NoDescargado";
                field.Length = 50;
                field.Width = 112;
                field.ActualizaChecka = true;
                loTemplateFields.Add( field );

                // The order of the Add calls is the order callers see. Nothing here sorts the
                // entries or checks names for duplicates.
                return loTemplateFields;
            }
            catch ( Exception ex ) {
                // Same message-only rethrow as GetBookStructure, so a failure while building a
                // field loses its type and stack trace.
                throw new Exception ( string.Format( "{0}", ex.Message ) );
            }
        }

        /// <summary>
        /// Verifica que existen los store procedures para conciliar pagos de la carpeta barrida
        /// </summary>
        public void VerifyStoredProcedureConciliacionPagosSAT(){
            try{
                // Delegates entirely to the data layer; what is checked, and how a missing
                // procedure is reported, happens there.
                this.moDataAccess.VerifyStoredProcedureConciliacionPagosSAT();
            } catch (Exception ex){
                // Unlike most methods here, no context phrase is added, so the caller sees only
                // the data layer's message.
                throw new Exception(string.Format("{0}", ex.Message));
            }
        }

        /// <summary>
        /// Verifica que existen los SP para acciones default conciliacion manual
        /// </summary>
        public void verifyDefaultStoredProcedures()
        {
            try
            {
                // The call goes to the data layer's manual-conciliation verification, whose name
                // differs from this method's.
                this.moDataAccess.VerifyStoredProcedureConciliacionManual();
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("{0}", ex.Message));
            }
        }

        /// <summary>
        /// Realiza la conciliación de los pagos ERP vs Carpeta barrida del SAT de facturas/comprobantes de pago.
        /// </summary>
        /// <param name="inicio">Fecha de inicio de consulta</param>
        /// <param name="final">Fecha de termino de consulta</param>
        /// <param name="Tipo">Tipo de origen del pago</param>
        /// <param name="RFCs">RFC o RFCs a filtrar (separados por ', '</param>
        public void ConciliarPagos(string inicio, string final, string Tipo, string RFCs, string IsRFCorNDP = "0")
        {

            try
            {
                // Passes the range, origin and RFC filter to ConciliarPagosByMonths exactly as
                // received. No date parsing or validation happens at this layer, so malformed
                // values fail in the data layer and come back with the prefix below.
                this.moDataAccess.ConciliarPagosByMonths(inicio, final, Tipo, RFCs);
            }
            catch (Exception ex)
            {
                // A line break separates the context phrase from the inner text, so context and
                // cause read on separate lines.
                throw new Exception(string.Format("Al conciliar pagos ERP y SAT.\r\nError: {0}", ex.Message));
            }
        }

        //funcion que limpia la tabla
        public void DeleteALL(string tipo)
        {
            try
            {
                // The type string is forwarded unchanged; which rows are removed is decided by the
                // data layer.
                this.moDataAccess.DeleteALL(tipo);
            }
            catch (Exception ex)
            {
                // Here the inner message follows the prefix directly, with no line break or
                // separator.
                throw new Exception(string.Format("A eliminar el contenido de la Tabla PagosERP Conciliados{0}",ex.Message));
            }
        }

        public DataTable VerificarPagosNoConciliados(string inicio, string final, string Tipo)
        {
            try
            {
                // Returns the data layer's table as is; this layer adds no columns, names or
                // relations.
                return this.moDataAccess.VerificarPagosNoConciliados(inicio, final, Tipo);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Al verificar pagos no conciliados.\r\nError: {0}", ex.Message));
            }
        }

        public void DeleteByNoDocumentoPago(string listaNoDoctoPago)
        {
            try
            {
                // The list arrives as one string and is forwarded unchanged; any splitting into
                // document numbers happens in the data layer.
                this.moDataAccess.DeleteByNoDocumentoPago(listaNoDoctoPago);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Al eliminar registros para conciliacion manual.\r\nError: {0}", ex.Message));
            }
        }

        public void DeleteNoDocumentoPago(string inicio, string final, string Tipo)
        {
            try
            {
                // Range-based counterpart of DeleteByNoDocumentoPago: the start, end and type
                // strings go to the data layer untouched, and both methods share the same error
                // text.
                this.moDataAccess.DeleteNoDocumentoPago(inicio, final, Tipo);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Al eliminar registros para conciliacion manual.\r\nError: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Builds the two-table result for the conciliation report: a detail table and a totals
        /// table from the same stored procedure, told apart only by the selector passed as opcion.
        /// isSoloSAT defaults to "NO" and is sent as given. The tables are joined on UUIDFactura so
        /// a consumer can walk from each detail row to its totals.
        /// </summary>
        public DataSet GetConciliacionPagos(string inicio, string final, string Origen,string RFC, string IsRFCorNDP, string isSoloSAT = "NO")
        {
            try
            {
                DataSet dataSet = new DataSet();

                dataSet.Tables.Add ( GetConciliacionPagos ( inicio, final, Origen, ReporteConciliacion, RFC,  IsRFCorNDP, isSoloSAT ) );
                // Renaming the first table before the second is added keeps two results that come
                // back under the same name from clashing inside the DataSet.
                dataSet.Tables[ 0 ].TableName = ReporteConciliacion;

                // Same query with the selector suffixed by "TOTALES", giving
                // "ReporteConciliacionPagosERPTOTALES". That text is also used as the table name
                // and the relation name.
                dataSet.Tables.Add ( GetConciliacionPagos ( inicio, final, Origen, ReporteConciliacion + "TOTALES", RFC, IsRFCorNDP, isSoloSAT ) );
                dataSet.Tables[ 1 ].TableName = ReporteConciliacion + "TOTALES";

                // Passing false builds the relation without a unique or foreign-key constraint, so
                // repeated UUIDFactura values and totals rows without a parent are accepted. If
                // either table lacks a UUIDFactura column, the lookup returns null and creating
                // the relation throws. The catch below turns that into its message.
                DataRelation Relation = new DataRelation( ReporteConciliacion + "TOTALES",
                                                dataSet.Tables[ ReporteConciliacion ].Columns[ "UUIDFactura" ],
                                                dataSet.Tables[ ReporteConciliacion + "TOTALES" ].Columns[ "UUIDFactura" ], false );

                dataSet.Relations.Add( Relation );

                return dataSet;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Al devolver la estructura de Conciliacion Pagos.\r\nError: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Runs the not-issued report query: the report saved under ReporteNoEmitidos supplies the
        /// stored-procedure name, and the dates and origin become its parameters. The report is
        /// read without a null check, so GetOrCreateReportPagosERPNoEmitidos has to have saved it
        /// first. Otherwise reading StoredProcedure throws and the error is wrapped below.
        /// </summary>
        public DataTable GetReportPagosERPNoEmitidos(string FechaInicio, string FechaFin, string Origen)
        {
            try
            {
                // A fresh CLS_ReportBAL is created per call; no report lookup is kept between
                // calls.
                CLS_ReportBAL oReportBAL = new CLS_ReportBAL();
                CLS_ReportInfo oReport = oReportBAL.GetReport( ReporteNoEmitidos );

                Hashtable oParameters = new Hashtable();

                // Dates are sent only when both are present. If either one is empty, both
                // parameters go out as empty strings and the one that was supplied is dropped.
                if (!string.IsNullOrEmpty(FechaInicio) && !string.IsNullOrEmpty(FechaFin))
                {
                    // Convert.ToDateTime parses with the current culture, so the accepted input
                    // format depends on the machine. Unparseable text throws a FormatException
                    // that ends up in the wrapped message.
                    DateTime Dinicio = Convert.ToDateTime(FechaInicio);
                    DateTime Dfin = Convert.ToDateTime(FechaFin);
                    // The start is set to midnight and the end to 23:59:59 of its day, so the
                    // whole last day is covered. An end value carrying a time of 10:15 still
                    // reaches the last second of that day.
                    oParameters.Add("PV_FechaInicio", Dinicio.ToString("yyyy-MM-dd 00:00:00"));
                    oParameters.Add("PV_FechaFin", Dfin.ToString("yyyy-MM-dd 23:59:59"));
                }
                else
                {
                    // Empty strings, not nulls, are what the procedure receives for an incomplete
                    // range.
                    oParameters.Add("PV_FechaInicio", string.Empty );
                    oParameters.Add("PV_FechaFin", string.Empty );
                }

                // Origin goes through unchanged, even when empty or null.
                oParameters.Add("P_Origen", Origen);

                // The Hashtable keys are the parameter names handed to the data layer. They match
                // the three filter names saved by GetOrCreateReportPagosERPNoEmitidos.
                return moDataAccess.GetDatatableStoreProcedure(oReport.StoredProcedure, oParameters); ;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("A ocurrido un error al devolver la estructura de reporte Datos del Pago Invalidos.\r\nError: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Runs one half of the conciliation report. The keys do not follow the argument names: the
        /// detail or totals selector (opcion) goes under "RFC", the caller's rfc text under
        /// "Busqueda", and isRFCorNDP under "NoDoctoUUID". These seven keys are the same names
        /// GetOrCreateReportPagosERPConciliados declares as questions.
        /// </summary>
        private DataTable GetConciliacionPagos(string inicio, string final, string origen, string opcion, string rfc, string isRFCorNDP, string isSoloSAT)
        {
            try
            {
                CLS_ReportBAL oReportBAL = new CLS_ReportBAL();
                // Looks up the conciliation report for both halves; the selector changes only a
                // parameter value, not which procedure runs.
                CLS_ReportInfo oReport = oReportBAL.GetReport(ReporteConciliacion);

                Hashtable oParameters = new Hashtable();

                // Same all-or-nothing date rule as GetReportPagosERPNoEmitidos: one missing date
                // makes both date parameters empty.
                if (!string.IsNullOrEmpty(inicio) && !string.IsNullOrEmpty(final))
                {
                    DateTime Dinicio = Convert.ToDateTime(inicio);
                    DateTime Dfin = Convert.ToDateTime(final);
                    oParameters.Add("PV_FechaInicio", Dinicio.ToString("yyyy-MM-dd 00:00:00"));
                    oParameters.Add("PV_FechaFin", Dfin.ToString("yyyy-MM-dd 23:59:59"));
                }
                else
                {
                    oParameters.Add("PV_FechaInicio", string.Empty);
                    oParameters.Add("PV_FechaFin", string.Empty);
                }

                oParameters.Add("P_Origen", origen);
                // RFC carries the selector here, in line with the RFC question, whose default is
                // the report name itself.
                oParameters.Add("RFC", opcion );
                oParameters.Add("Busqueda", rfc );
                oParameters.Add("NoDoctoUUID" , isRFCorNDP );
                oParameters.Add("isSoloSAT", isSoloSAT );

                // The table is returned as produced; the public overload renames it and builds the
                // relation.
                return moDataAccess.GetDatatableStoreProcedure(oReport.StoredProcedure, oParameters); ;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Al devolver la estructura que contiene la Conciliacion Pagos.\r\nError: {0}", ex.Message));
            }
        }

        //---------------- conciliacion manual ---------------//
        public DataSet conciliacionManual_GetPendientes(string TBusqueda, string Origen, string RFC, string NoDoctoUUID, string FechaPagoInicio, string FechaPagoFin)
        {
            try
            {
                DataSet dataSet = new DataSet();

                // Renaming before the next Add keeps the two results from clashing if the
                // procedure returns them under the same name.
                dataSet.Tables.Add(this.GetTablaPendientes("XI_PresentaPendientes", TBusqueda, Origen, RFC, NoDoctoUUID, FechaPagoInicio, FechaPagoFin));
                dataSet.Tables[0].TableName = "fEncabezado";

                dataSet.Tables.Add(this.GetTablaPendientes("XI_PresentaPendientesTOTALES", TBusqueda, Origen, RFC, NoDoctoUUID, FechaPagoInicio, FechaPagoFin));
                dataSet.Tables[1].TableName = "ReportePagosERP";

                // Case-sensitive comparison: only the exact text "UUID" takes this branch, which
                // relates the tables on P_NoDocumentoPago. Any other value, including "uuid" or
                // null, relates them on UUIDPago.
                if ( TBusqueda == "UUID" )
                {
                    // Constraints are off, as in GetConciliacionPagos, so parent keys may repeat
                    // and child rows may lack a parent.
                    DataRelation Relation = new DataRelation("PendientesConciliacionTotales",
                                                    dataSet.Tables["fEncabezado"].Columns["P_NoDocumentoPago"],
                                                    dataSet.Tables["ReportePagosERP"].Columns["P_NoDocumentoPago"], false);

                    dataSet.Relations.Add(Relation);
                }
                else
                {
                    // The relation name differs per branch, so a caller navigating child rows
                    // needs to know which search type was used.
                    DataRelation Relation = new DataRelation("PendientesConciliacionTotalesUUID",
                                                    dataSet.Tables["fEncabezado"].Columns["UUIDPago"],
                                                    dataSet.Tables["ReportePagosERP"].Columns["UUIDPago"], false);

                    dataSet.Relations.Add(Relation);
                }

                return dataSet;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Al devolver la estructura que contiene las Facturas Pendientes de Conciliar.\r\nError: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Builds the parameters for one pending-documents query. Both dates are parsed
        /// unconditionally. A null string becomes DateTime.MinValue through Convert.ToDateTime,
        /// while an empty or unparseable string throws and is wrapped below.
        /// </summary>
        private DataTable GetTablaPendientes(string opcion, string tipoBusqueda, string origen, string rfc, string noDoctoUUID, string fechaPagoInicio, string fechaPagoFin)
        {

            try
            {
                CLS_ReportBAL oReportBAL = new CLS_ReportBAL();
                CLS_ReportInfo oReport = oReportBAL.GetReport(ReporteConciliacion);
                DateTime dPInicio = Convert.ToDateTime(fechaPagoInicio);
                DateTime dPFin=Convert.ToDateTime(fechaPagoFin);
                Hashtable oParameters = new Hashtable();

                // The key mapping differs from GetConciliacionPagos. Here "Busqueda" carries the
                // selector, "NoDoctoUUID" the search type, and the caller's noDoctoUUID value goes
                // under "BuscarPor".
                oParameters.Add("Busqueda", opcion);
                oParameters.Add("NoDoctoUUID", tipoBusqueda);

                oParameters.Add("P_Origen", origen);
                oParameters.Add("RFC", rfc);
                oParameters.Add("BuscarPor", noDoctoUUID);
                // The start is set to midnight and the end to the last second of its day, so the
                // end day is fully included.
                oParameters.Add("PV_FechaInicio", dPInicio.ToString( "yyyy-MM-dd 00:00:00" ));
                oParameters.Add("PV_FechaFin",dPFin.ToString ( "yyyy-MM-dd 23:59:59" ) );

                // Calls the pending-documents procedure by a name written in code, so renaming the
                // procedure means changing this string.
                return moDataAccess.GetDatatableStoreProcedure("SP_AUDITANET_REPORT_DOCTOS_DP_PENDIENTES_FACTURA", oParameters);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Al llamar a la Tabla de pendientes de conciliar.\r\nError: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Builds the suggestion view for one payment document: header and totals tables from the
        /// suggestions procedure, with the tolerances passed as text and parsed in
        /// GetTablaSugerencias. The relation is added only when both tables have rows. An empty
        /// result therefore comes back as two unrelated tables, and callers should check Relations
        /// before navigating.
        /// </summary>
        public DataSet conciliacionManual_GetSugerencias(string TBusqueda, string NUM_DOC, string ToleranciaDias, string ToleranciaImporte)
        {
            try
            {
                DataSet dataSet = new DataSet();

                // Same selectors as the pending view, here sent to the suggestions procedure
                // together with NUM_DOC and the two tolerances.
                dataSet.Tables.Add(this.GetTablaSugerencias("XI_PresentaPendientes", TBusqueda, NUM_DOC, ToleranciaDias, ToleranciaImporte));
                dataSet.Tables[0].TableName = "fEncabezado";

                dataSet.Tables.Add(this.GetTablaSugerencias("XI_PresentaPendientesTOTALES", TBusqueda, NUM_DOC, ToleranciaDias, ToleranciaImporte));
                dataSet.Tables[1].TableName = "ReportePagosERP";

                // With both checks nested, the relation is skipped whenever either table is empty,
                // so no missing-column error can arise in that case.
                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    if (dataSet.Tables[1].Rows.Count > 0)
                    {
                        // Here "UUID" relates the tables on UUIDPago and any other value on
                        // P_NoDocumentoPago; the comparison is case-sensitive.
                        if (TBusqueda == "UUID")
                        {
                            DataRelation Relation = new DataRelation("PendientesConciliacionTotalesUUID",
                                                            dataSet.Tables["fEncabezado"].Columns["UUIDPago"],
                                                            dataSet.Tables["ReportePagosERP"].Columns["UUIDPago"], false);

                            dataSet.Relations.Add(Relation);
                        }
                        else
                        {
                            DataRelation Relation = new DataRelation("PendientesConciliacionTotales",
                                                            dataSet.Tables["fEncabezado"].Columns["P_NoDocumentoPago"],
                                                            dataSet.Tables["ReportePagosERP"].Columns["P_NoDocumentoPago"], false);

                            dataSet.Relations.Add(Relation);
                        }
                    }
                }
                return dataSet;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Al devolver la estructura que contiene las Facturas Pendientes de Conciliar.\r\nError: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Parses the tolerances here, so a bad value fails before the procedure runs. A null
        /// tolerance throws ArgumentNullException, wrapped in the message below. The procedure name
        /// is written in code rather than read from the report.
        /// </summary>
        private DataTable GetTablaSugerencias(string opcion, string tipoBusqueda, string numDoc, string toleranciaDias, string toleranciaImporte)
        {
            try
            {
                CLS_ReportBAL oReportBAL = new CLS_ReportBAL();
                CLS_ReportInfo oReport = oReportBAL.GetReport(ReporteConciliacion);
                Hashtable oParameters = new Hashtable();


                // Busqueda and NoDoctoUUID carry the selector and search type, as in
                // GetTablaPendientes.
                oParameters.Add("Busqueda", opcion);
                oParameters.Add("NoDoctoUUID", tipoBusqueda);
                oParameters.Add("NumDocumentoPago", numDoc);
                // Decimal.Parse with its default number style and the current culture accepts
                // signs, a decimal point and thousands separators but not a currency symbol, so
                // "3" gives 3 and "1.5" gives 1.5 where '.' is the decimal separator.
                oParameters.Add("ToleranciaDias", Decimal.Parse(toleranciaDias));
                // NumberStyles.Currency also accepts a currency symbol and parentheses, so under a
                // culture using '$' and '.' the text "$1,250.50" becomes 1250.50.
                oParameters.Add("ToleranciaImporte", Decimal.Parse(toleranciaImporte,System.Globalization.NumberStyles.Currency));
                
                return moDataAccess.GetDatatableStoreProcedure("SP_AUDITANET_REPORT_SUGGESTIONS", oParameters);

            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Al obtener las sugerencias de conciliacion.\r\nError: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Wraps the single table from the manual-conciliation procedure in a DataSet, naming it
        /// "fEncabezado" like the first table of the pending and suggestion views.
        /// getConciliacionManual already prefixes its failures with the same text. An error
        /// reaching the caller therefore carries that phrase twice.
        /// </summary>
        public DataSet conciliacionManual_MakeConciliacion(string Layout_NoDoctoPago, string GMaestra_UUID, string Descripcion)
        {
            try
            {
                DataSet dataSet = new DataSet();

                dataSet.Tables.Add(this.getConciliacionManual(Layout_NoDoctoPago, GMaestra_UUID, Descripcion));
                dataSet.Tables[0].TableName = "fEncabezado";

                return dataSet;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Al guardar la conciliacion manual.\r\nError: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Sends the layout document number, master UUID and description to the manual-conciliation
        /// procedure and returns whatever table it yields. The error text of both methods describes
        /// this step as saving.
        /// </summary>
        private DataTable getConciliacionManual(string layoutNoDoctoPago, string gMaestraUUID, string descripcion) {

            try
            {
                CLS_ReportBAL oReportBAL = new CLS_ReportBAL();
                // Looks up the conciliation report by its literal name, the same text as
                // ReporteConciliacion; the procedure called below is named in code.
                CLS_ReportInfo oReport = oReportBAL.GetReport("ReporteConciliacionPagosERP");
                Hashtable oParameters = new Hashtable();


                oParameters.Add("Layout_NoDoctoPago", layoutNoDoctoPago);
                oParameters.Add("GMaestra_UUID", gMaestraUUID);
                oParameters.Add("Descripcion", descripcion);
                return moDataAccess.GetDatatableStoreProcedure("SP_AUDITANET_REPORT_CONCILIACIONMANUAL", oParameters);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Al guardar la conciliacion manual.\r\nError: {0}", ex.Message));
            }
        }
        // fin conciliacion manual //
        //------------------------ obtener Pago -----------------//
        /// <summary>
        /// Obtiene los datos del pago
        /// </summary>
        public DataTable getPago(string NoDocumentoPago, string UUIDPago)
        {
            try
            {
                // Both identifiers go to the data layer, which decides how they are used and
                // whether either may be empty.
                return this.moDataAccess.getPago(NoDocumentoPago, UUIDPago);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Al obtener el pago.\r\nError: {0}", ex.Message));
            }
        }
        public DataTable getFacturasPago(string NoDocumentoPago, string UUIDPago)
        {
            try
            {
                // Same identifiers as getPago but a separate data-layer query. The error text is
                // identical to getPago's, so the message alone does not tell which call failed.
                return this.moDataAccess.getFacturasPago(NoDocumentoPago, UUIDPago);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Al obtener el pago.\r\nError: {0}", ex.Message));
            }
        }
        //-------------------------------------------------------//
        //---------- Actualizar mensajes de repconciliado----------//
        public int ActualizarMensajesREPConciliado(string NoDocumentoPago, string UUIDPago, string Mensaje, string Errores, string EstatusSAT, string EstatusDatosCorrectos)
        {
            try
            {
                // Returns the data layer's integer result unchanged. Status values arrive as
                // strings and are neither validated nor converted here.
                return this.moDataAccess.ActualizarMensajesREPConciliado(NoDocumentoPago, UUIDPago, Mensaje, Errores, EstatusSAT, EstatusDatosCorrectos);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Al actualizar mensajes de los Pagos.\r\nError: {0}", ex.Message));
            }
        }
        //-------------------------------------------------------//
        //---------- Actualizar mensajes de repconciliado----------//
        public int ActualizarMensajesFacturaREPConciliado(string NoDocumentoPago, string UUIDPago, string UUIDFactura, string Mensaje, string Errores, string EstatusSAT, string EstatusDatosCorrectos)
        {
            try
            {
                // Adds UUIDFactura to the values sent to a separate data-layer update; the error
                // text is the same as ActualizarMensajesREPConciliado's.
                return this.moDataAccess.ActualizarMensajesFacturaREPConciliado(NoDocumentoPago, UUIDPago, UUIDFactura, Mensaje, Errores, EstatusSAT, EstatusDatosCorrectos);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Al actualizar mensajes de los Pagos.\r\nError: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Crea o recupera el reporte desde el modelo de conciliacion
        /// </summary>
        public int GetOrCreateReportPagosERPConciliados() {
            try {

                CLS_ReportBAL oReportBAL = new CLS_ReportBAL();
                CLS_ReportInfo oReport = oReportBAL.GetReport(CLS_PagoConciliado_BAL.ReporteConciliacion);
                // A null report or a non-positive Id counts as missing. Setting ActualizarPorChk
                // on the new object makes the check below fall through to the save.
                if (oReport == null || oReport.Id <= 0) {
                    oReport = new CLS_ReportInfo();
                    oReport.ActualizarPorChk = true;
                }

                // Existing definitions with ActualizarPorChk false keep their stored SQL and
                // questions; edits to the resource script reach them only once that flag is set.
                if (!oReport.ActualizarPorChk)
                    return oReport.Id;

                oReport.Name = CLS_PagoConciliado_BAL.ReporteConciliacion;
                oReport.Description = "Reporte de conciliación de Pagos ERP";
                oReport.ReportType = CLS_ReportInfo.eReportType.BotonEnBarra;
                // The SQL text comes from the project's resource script, so changes to the query
                // are made there rather than in this method.
                oReport.SQLStatement = Properties.Resources.scr_PAGOSERP_CONCILIACION.ToString();

                List<CLS_ReportQuestionInfo> loParametros = new List<CLS_ReportQuestionInfo>();
                CLS_ReportQuestionInfo loParametro = new CLS_ReportQuestionInfo();

                // The two date questions are optional and compare with >= and <=, in line with the
                // midnight and 23:59:59 bounds the query methods send.
                loParametro.FilterName = "PV_FechaInicio";
                loParametro.FilterPrompt = "Inicio";
                loParametro.FieldType = CLS_ReportQuestionInfo.C_DateTime;
                loParametro.CompareOperator = CLS_ReportQuestionInfo.C_IsMajorThanOrEqualTo;
                loParametro.Obligatorio = false;
                loParametros.Add(loParametro);

                CLS_ReportQuestionInfo loParametroFechafin = new CLS_ReportQuestionInfo();
                loParametroFechafin.FilterName = "PV_FechaFin";
                loParametroFechafin.FilterPrompt = "Fin";
                loParametroFechafin.FieldType = CLS_ReportQuestionInfo.C_DateTime;
                loParametroFechafin.CompareOperator = CLS_ReportQuestionInfo.C_IsMinorThanOrEqualTo;
                loParametroFechafin.Obligatorio = false;
                loParametros.Add(loParametroFechafin);

                loParametro = new CLS_ReportQuestionInfo();
                loParametro.FilterName = "P_Origen";
                loParametro.FilterPrompt = "Origen del Pago:";
                loParametro.FieldType = CLS_ReportQuestionInfo.C_Text;
                loParametro.CompareOperator = CLS_ReportQuestionInfo.C_Igual;
                // Origin is required and defaults to DatabaseLayerControl.FORMAT_PAGO_ERP.
                loParametro.DefaultValue = DatabaseLayerControl.FORMAT_PAGO_ERP;
                loParametro.Obligatorio = true;
                loParametros.Add(loParametro);

                loParametro = new CLS_ReportQuestionInfo();
                loParametro.FilterName = "RFC";
                loParametro.FilterPrompt = "RFC";
                loParametro.FieldType = CLS_ReportQuestionInfo.C_Text;
                // RFC's default is the report name itself, the same selector value
                // GetConciliacionPagos sends for the detail table.
                loParametro.DefaultValue = ReporteConciliacion;
                loParametro.CompareOperator = CLS_ReportQuestionInfo.C_Igual;
                loParametro.Obligatorio = true;
                loParametros.Add(loParametro);

                loParametro = new CLS_ReportQuestionInfo();
                loParametro.FilterName = "NoDoctoUUID";
                loParametro.FilterPrompt = "Nombre del Proveedor";
                loParametro.FieldType = CLS_ReportQuestionInfo.C_Text;
                loParametro.CompareOperator = CLS_ReportQuestionInfo.C_Igual;
                loParametro.Obligatorio = false;
                loParametros.Add(loParametro);

                loParametro = new CLS_ReportQuestionInfo();
                loParametro.FilterName = "Busqueda";
                loParametro.FilterPrompt = "Buscar por:";
                loParametro.FieldType = CLS_ReportQuestionInfo.C_Text;
                loParametro.CompareOperator = CLS_ReportQuestionInfo.C_Igual;
                loParametro.Obligatorio = false;
                loParametros.Add(loParametro);

                loParametro = new CLS_ReportQuestionInfo();
                loParametro.FilterName = "isSoloSAT";
                loParametro.FilterPrompt = "Exclusivo del SAT:";
                loParametro.FieldType = CLS_ReportQuestionInfo.C_Text;
                loParametro.CompareOperator = CLS_ReportQuestionInfo.C_Igual;
                loParametro.Obligatorio = false;
                loParametros.Add(loParametro );

                // These seven filter names are the same keys the private GetConciliacionPagos puts
                // in its Hashtable. Save receives the definition and the list together, and its
                // integer result is returned.
                return oReportBAL.Save(oReport, loParametros);
            } catch (Exception ex) {
                throw new Exception(string.Format("Al crear o recuperar el reporte de Conciliación de los Pagos en los ERP.\r\nError: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Crea o recupera el reporte desde el modelo de conciliacion (no emitidos)
        /// </summary>
        public int GetOrCreateReportPagosERPNoEmitidos() {
            // Same get-or-refresh flow as the conciliation report, here for ReporteNoEmitidos with
            // its own resource script and three questions.
            try {

                CLS_ReportBAL oReportBAL = new CLS_ReportBAL();
                CLS_ReportInfo oReport = oReportBAL.GetReport(CLS_PagoConciliado_BAL.ReporteNoEmitidos);

                if (oReport == null || oReport.Id <= 0) {
                    oReport = new CLS_ReportInfo();
                    oReport.ActualizarPorChk = true;
                }

                // As before, an existing definition whose ActualizarPorChk is false is left as
                // stored and only its Id is returned.
                if (!oReport.ActualizarPorChk)
                    return oReport.Id;

                oReport.Name = CLS_PagoConciliado_BAL.ReporteNoEmitidos;
                oReport.Description = "Reporte de Pagos que no aparecen en la carpeta barrida del SAT";
                oReport.ReportType = CLS_ReportInfo.eReportType.BotonEnBarra;
                oReport.SQLStatement = Properties.Resources.scr_PAGOSERP_NOEMITIDOS.ToString();

                List<CLS_ReportQuestionInfo> loParametros = new List<CLS_ReportQuestionInfo>();

                CLS_ReportQuestionInfo loParametro = new CLS_ReportQuestionInfo();
                loParametro.FilterName = "PV_FechaInicio";
                loParametro.FilterPrompt = "Inicio";
                loParametro.FieldType = CLS_ReportQuestionInfo.C_DateTime;
                loParametro.CompareOperator = CLS_ReportQuestionInfo.C_IsMajorThanOrEqualTo;
                loParametro.Obligatorio = false;
                loParametros.Add(loParametro);

                CLS_ReportQuestionInfo loParametroFechafin = new CLS_ReportQuestionInfo();
                loParametroFechafin.FilterName = "PV_FechaFin";
                loParametroFechafin.FilterPrompt = "Fin";
                loParametroFechafin.FieldType = CLS_ReportQuestionInfo.C_DateTime;
                loParametroFechafin.CompareOperator = CLS_ReportQuestionInfo.C_IsMinorThanOrEqualTo;
                loParametroFechafin.Obligatorio = false;
                loParametros.Add(loParametroFechafin);

                loParametro = new CLS_ReportQuestionInfo();
                loParametro.FilterName = "P_Origen";
                loParametro.FilterPrompt = "Origen del Pago:";
                loParametro.FieldType = CLS_ReportQuestionInfo.C_Text;
                loParametro.CompareOperator = CLS_ReportQuestionInfo.C_Igual;
                // Origin is required and defaults to DatabaseLayerControl.FORMAT_PAGO_ERP, like
                // the conciliation report's origin question.
                loParametro.DefaultValue = DatabaseLayerControl.FORMAT_PAGO_ERP;
                loParametro.Obligatorio = true;
                loParametros.Add(loParametro);
                
                // The three filter names match the keys GetReportPagosERPNoEmitidos sends.
                return oReportBAL.Save(oReport, loParametros);
            } catch (Exception ex) {
                throw new Exception(string.Format("Al crear o recuperar el reporte de Pagos en los ERP que no se han emitido en el SAT.\r\nError: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Crea o recupera el reporte desde el modelo de conciliacion (Estatus por RFC)
        /// </summary>
        public int GetOrCreateReportPagosERPEstatusRFC() {
            // Same get-or-refresh flow for the status-by-RFC report. Its three questions are all
            // required: RFC, a read-only origin defaulting to FORMAT_PAGO_ERP, and a read-only
            // RepetidosOpcion defaulting to "TP".
            try {

                CLS_ReportBAL oReportBAL = new CLS_ReportBAL();
                CLS_ReportInfo oReport = oReportBAL.GetReport(CLS_PagoConciliado_BAL.ReporteEstatusRFC);
                if (oReport == null || oReport.Id <= 0) {
                    oReport = new CLS_ReportInfo();
                    oReport.ActualizarPorChk = true;
                }

                if (!oReport.ActualizarPorChk)
                    return oReport.Id;

                oReport.Name = CLS_PagoConciliado_BAL.ReporteEstatusRFC;
                oReport.Description = "Reporte del estatus de la conciliacion de los pagos ERP vs carpeta barrida del SAT";
                oReport.ReportType = CLS_ReportInfo.eReportType.BotonEnBarra;
                oReport.SQLStatement = Properties.Resources.scr_PAGOSERP_ESTATUSRFC.ToString();

                List<CLS_ReportQuestionInfo> loParametros = new List<CLS_ReportQuestionInfo>();

                CLS_ReportQuestionInfo loParametro = new CLS_ReportQuestionInfo();
                loParametro.FilterName = "RFC";
                loParametro.FilterPrompt = "RFC";
                loParametro.FieldType = CLS_ReportQuestionInfo.C_Text;
                loParametro.CompareOperator = CLS_ReportQuestionInfo.C_Igual;
                loParametro.Obligatorio = true;
                loParametros.Add(loParametro);

                loParametro = new CLS_ReportQuestionInfo();
                loParametro.FilterName = "P_Origen";
                loParametro.FilterPrompt = "Origen del Pago:";
                loParametro.FieldType = CLS_ReportQuestionInfo.C_Text;
                loParametro.CompareOperator = CLS_ReportQuestionInfo.C_Igual;
                loParametro.SoloLectura = true;
                loParametro.DefaultValue = DatabaseLayerControl.FORMAT_PAGO_ERP;
                loParametro.Obligatorio = true;
                loParametros.Add(loParametro);

                loParametro = new CLS_ReportQuestionInfo();
                loParametro.FilterName = "RepetidosOpcion";
                loParametro.FilterPrompt = "RepetidosOpcion";
                loParametro.FieldType = CLS_ReportQuestionInfo.C_Text;
                loParametro.CompareOperator = CLS_ReportQuestionInfo.C_Igual;
                loParametro.SoloLectura = true;
                // "TP" is the value GetEstatusPagos sends; GetDetallesEstatusDePago sends "D" to
                // the same procedure.
                loParametro.DefaultValue = "TP";
                loParametro.Obligatorio = true;
                loParametros.Add(loParametro);

                return oReportBAL.Save(oReport, loParametros);
            } catch (Exception ex) {
                throw new Exception(string.Format("Al crear o recuperar el reporte del Estatus de los pagos en los ERP vs carpeta barrida del SAT.\r\nError: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Summary query of the status report: origin and RFC go through unchanged, with
        /// RepetidosOpcion fixed to "TP". The report is read without a null check. If it has not
        /// been registered, reading StoredProcedure throws and the caller gets the wrapped message.
        /// </summary>
        public DataTable GetEstatusPagos(string RFC, string Tipo ) {
            try {
                CLS_ReportInfo oReport = new CLS_ReportBAL().GetReport(CLS_PagoConciliado_BAL.ReporteEstatusRFC);

                Hashtable oParameters = new Hashtable();
                oParameters.Add("P_Origen", Tipo);
                oParameters.Add("RFC", RFC);
                oParameters.Add("RepetidosOpcion", "TP");

                return moDataAccess.GetDatatableStoreProcedure(oReport.StoredProcedure, oParameters);
            } catch (Exception ex) {
                throw new Exception(string.Format("Al devolver la estructura de reporte de Estatus de los Pagos.\r\nError: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Same procedure and parameters as GetEstatusPagos except for RepetidosOpcion "D"; the two
        /// methods also share their error text.
        /// </summary>
        public DataTable GetDetallesEstatusDePago( string RFC, string Tipo ) {
            try {
                CLS_ReportInfo oReport = new CLS_ReportBAL().GetReport(CLS_PagoConciliado_BAL.ReporteEstatusRFC);

                Hashtable oParameters = new Hashtable();
                oParameters.Add("P_Origen", Tipo);
                oParameters.Add("RFC", RFC);
                oParameters.Add("RepetidosOpcion", "D");

                return moDataAccess.GetDatatableStoreProcedure(oReport.StoredProcedure, oParameters);
            } catch (Exception ex) {
                throw new Exception(string.Format("Al devolver la estructura de reporte de Estatus de los Pagos.\r\nError: {0}", ex.Message));
            }
        }
    }
}
