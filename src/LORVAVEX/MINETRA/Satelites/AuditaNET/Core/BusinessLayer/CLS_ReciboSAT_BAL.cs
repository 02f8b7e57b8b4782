/*
 * Turns the payroll complement of a CFDI comprobante into rows of the payroll receipt book, and
 * installs that book's template, print format, report, stored procedure and indexes through the
 * connection and names held by CLS_ReciboSAT_DAL. Save picks version 1.2 when any Nomina element
 * of the nomina12 namespace is present, and 1.1 otherwise. Nomina12 or Nomina11 copies the XML
 * attributes into CFDLib entities through the reflective Nodo helper. Renglones flattens each
 * entity into one row per movement, all sharing the receipt columns built by Recibo. Libro
 * collects the rows in an unsaved CLS_BookDataset, which Save then writes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using LORVAVEX.PROCNASA.DataAccess;
using LORVAVEX.PROCNASA.GLOBAL;
using Comprobante = LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2.Comprobante;
using N11 = CFDLib.Entities;
using N12 = CFDLib.Entities.Complementos.Nomina12;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer
{
    /// <summary>
    /// Recibos de nómina SAT sobre CLS_ReciboSAT_DAL: el libro de recibos (un renglón por percepción
    /// 'P', horas extra 'H', deducción 'D', otro pago 'O', incapacidad 'I' o subcontratación 'S' del
    /// complemento, con los datos del recibo repetidos; uno solo si no trae ninguno), las entidades del
    /// complemento de nómina 1.1 y 1.2 leídas del Complemento del comprobante, su formato de impresión,
    /// reporte, procedimiento e índices.
    /// </summary>
    public class CLS_ReciboSAT_BAL
    {
        #region "Atributos"

        /// <summary>
        /// Version detection rests only on these URIs. Nominas compares each complement element's
        /// NamespaceURI with them exactly, so the element prefix does not matter, but any other
        /// namespace string yields no nóminas.
        /// </summary>
        private const string NS11 = "http://www.sat.gob.mx/nomina", NS12 = "http://www.sat.gob.mx/nomina12";
        /// <summary>
        /// A single DAL instance supplies the book name, connection string and column names to
        /// every member, so installation and import all work against the same book and database.
        /// </summary>
        private CLS_ReciboSAT_DAL dal = new CLS_ReciboSAT_DAL();

        /// <summary>
        /// Returns the DAL's field-name object on each access. Its string properties hold the
        /// column names used as the even-indexed entries of every row array, and they drive
        /// GetBookStructure's reflection.
        /// </summary>
        private CLS_ReciboInfo.FieldNames f
        {
            get { return dal.FieldName; }
        }

        #endregion

        #region "Instalación"

        /// <summary>
        /// Obtiene la estructura del libro: un campo por cada nombre de campo del recibo (menos el Id)
        /// </summary>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            // Every public string property of the field-name object except Id becomes one template
            // field. The property's value is the column name, and its name is both the description
            // and the input for Tipo. Position follows the running count: the third field (count
            // 2) lands at Y = 25 + 20 * 2 = 65 with TabIndex 3. Reflection does not guarantee
            // property order, so the layout order is not fixed.
            CLS_Template_Field_Collection fields = new CLS_Template_Field_Collection();
            foreach (PropertyInfo p in f.GetType().GetProperties().Where(p => p.PropertyType == typeof(string) && p.Name != "Id"))
            {
                string type = Tipo(p.Name);
                // Only plain text boxes get a length of 500; dates, check boxes, integers and
                // numeric boxes get 0.
                fields.Add(new CLS_Template_Fields { FieldName = (string)p.GetValue(f, null), Description = p.Name, FieldType = type, Length = type == CLS_Template_Fields.FIELD_TYPE_TEXTBOX ? 500 : 0, Width = 150, Coord_X = 5, Coord_Y = 25 + 20 * fields.Count, TabIndex = fields.Count + 1, SectionType = 'E' });
            }
            // No HeaderTableName is set here; HeaderTable resolves the physical table from the
            // book name through CLS_MAESTRA.
            CLS_BookInfo book = new CLS_BookInfo { Name = dal.BookName, Description = "Recibos de nómina SAT", InitialFolio = 1, ActualFolio = 1, LastUser = gUsuario.Login, Status = CLS_BookInfo.eStatus.Active };
            return new CLS_BookStructure(AssemblyName, book, "L", new CLS_Template { Description = dal.BookName, Version = "1.0.0", Fields = fields });
        }

        /// <summary>
        /// Obtiene o crea el formato de impresión de los recibos; regresa el Id de su reporte
        /// </summary>
        public int GetOrCreateDefaultFormatPrint()
        {
            // Reporte returns the existing report when the name is already registered. The SQL,
            // built from the header table name resolved now, is therefore stored only on first
            // creation and is not refreshed later.
            return Reporte("ReciboNominaSAT_Formato", "Formato de impresión de recibos de nómina SAT", CLS_ReportInfo.eReportType.SQL, string.Format("SELECT * FROM [{0}]", HeaderTable()), new List<CLS_ReportQuestionInfo>());
        }

        /// <summary>
        /// Obtiene o crea el reporte de empleados con nóminas importadas y vigentes en el SAT, entre dos
        /// fechas de pago; regresa el Id de su reporte
        /// </summary>
        public int GetOrCreateReportReporteNominasImportadasSAT()
        {
            CLS_MAESTRA maestra = new CLS_MAESTRA { ConnectionString = dal.ConnectionString };
            // The script's placeholders are replaced as follows: the generic master table name
            // becomes the SAT master book's header table, the eight-@ marker becomes the SAT
            // comprobante book's table, and the seven-@ marker becomes this receipt book's table.
            // The eight-@ replacement must run first. Replacing seven @ first would consume seven
            // of every eight-@ run and leave a stray @ beside the wrong table name.
            string sql = Properties.Resources.scr_NominasImportadasSAT.Replace(CoreFoundation.Common.gMaestro.gMaestroTableName, maestra.GetHeaderTableName(new CLS_gMaestraSAT_DAL().BookName))
                .Replace("@@@@@@@@", maestra.GetHeaderTableName(new CLS_gComprobanteSAT_DAL().BookName.ToString())).Replace("@@@@@@@", HeaderTable());
            // Both date questions are mandatory. FECHA_FILTROMIN compares with >= and
            // FECHA_FILTROMAX with <=, so payment dates on either bound are included.
            return Reporte("EMPLEADOS CON N. IMPORTADAS SAT", "EMPLEADOS QUE TIENEN NÓMINAS IMPORTADAS Y VALIDADAS POR SAT", CLS_ReportInfo.eReportType.Table, sql, new List<CLS_ReportQuestionInfo>
            {
                new CLS_ReportQuestionInfo { FilterName = "FECHA_FILTROMAX", FilterPrompt = "FECHA FINAL", FieldType = "DateTime", CompareOperator = "<=", Obligatorio = true },
                new CLS_ReportQuestionInfo { FilterName = "FECHA_FILTROMIN", FilterPrompt = "FECHA INICIAL", FieldType = "DateTime", CompareOperator = ">=", Obligatorio = true }
            });
        }

        /// <summary>
        /// Crea, si falta, el procedimiento que regresa los recibos SAT de un comprobante
        /// </summary>
        public void VerifyDefaultStored()
        {
            // The OBJECT_ID check makes this idempotent, but an existing procedure is left
            // untouched even if the table or column name has changed since it was created. CREATE
            // PROCEDURE must be alone in its batch, so it runs inside EXEC, with the names
            // formatted into the text.
            SqlHelper.ExecuteNonQuery(string.Format("IF OBJECT_ID('dbo.sp_gRecibosSATPorComprobante') IS NULL EXEC('CREATE PROCEDURE dbo.sp_gRecibosSATPorComprobante @ComprobanteId INT AS SELECT * FROM [{0}] WHERE [{1}] = @ComprobanteId')",
                HeaderTable(), f.ComprobanteId), dal.ConnectionString);
        }

        /// <summary>
        /// Crea el índice de los recibos por Id del comprobante
        /// </summary>
        public void CreateIdComprobanteIndex()
        {
            CreateIndex("IX_ReciboSAT_ComprobanteId", f.ComprobanteId);
        }

        /// <summary>
        /// Crea el índice de los recibos por clave de nómina
        /// </summary>
        public void CreateClaveNominaIndex()
        {
            CreateIndex("IX_ReciboSAT_ClaveNomina", f.ClaveNomina);
        }

        #endregion

        #region "Importación"

        /// <summary>
        /// Liga los recibos de la clave de nómina con su comprobante
        /// </summary>
        public void ActualizarComprobanteIdXUUID(string claveNomina, string uuid)
        {
            dal.ActualizarComprobanteIdXUUID(claveNomina, uuid);
        }

        /// <summary>
        /// Guarda en el libro los recibos del complemento de nómina del comprobante; deja en Message la
        /// versión del complemento y regresa la clave de nómina del primer recibo (vacía si no hay)
        /// </summary>
        public string Save(string FileName, Comprobante Comprobante, ref string Message, string UUID)
        {
            // es12 is true as soon as one 1.2 Nomina element exists, and then only 1.2 nodes are
            // read, even if 1.1 nodes are also present. GetAttribute yields an empty string for a
            // missing Version attribute, so the ?? fallback applies only when there is no node at
            // all.
            bool es12 = Nominas(Comprobante, NS12).Any();
            Message = Nominas(Comprobante, es12 ? NS12 : NS11).Select(e => e.GetAttribute("Version")).FirstOrDefault() ?? string.Empty;
            CLS_BookDataset libro = es12 ? GetNomina12BookDataSet(FileName, Comprobante, UUID) : GetNominaBookDataSet(FileName, Comprobante, UUID);
            // The dataset was built in memory, and this Update is the only write. Row 0 gives the
            // key because every row of a receipt carries the same ClaveNomina. With no nómina node
            // the table is empty and an empty string is returned.
            libro.Update();
            return libro.HeaderTable.Rows.Count == 0 ? string.Empty : libro.HeaderTable.Rows[0][f.ClaveNomina].ToString();
        }

        /// <summary>
        /// Pasa a la maestra los datos de pago de la primera nómina 1.2 del comprobante
        /// </summary>
        public void FillgMaestraObjectWithRecibo12(ref CLS_gMaestraInfo gMaestraInfo, Comprobante Comprobante, DataSet ActualDataSet)
        {
            // The UUID comes from gMaestraInfo.uuid, so it must be set before this call, whereas
            // the 1.1 variant receives it as a parameter. Without any 1.2 node the master info is
            // left unchanged.
            N12.NominaEntity n = CreateNomina12Object3_3(ActualDataSet, Comprobante);
            if (n != null)
                Maestra(gMaestraInfo, Comprobante, gMaestraInfo.uuid, n.Receptor.NumEmpleado, n.FechaPago, n.FechaInicialPago, n.FechaFinalPago, n.Receptor.PeriodicidadPago);
        }

        /// <summary>
        /// Pasa a la maestra los datos de pago de la primera nómina 1.1 del comprobante
        /// </summary>
        public void FillgMaestraObjectWithRecibo(ref CLS_gMaestraInfo gMaestraInfo, Comprobante Comprobante, DataSet ActualDataSet, string UUID)
        {
            // Only the first 1.1 node is used; any further nodes do not affect the master info.
            N11.NominaEntity n = Nominas(Comprobante, NS11).Select(Nomina11).FirstOrDefault();
            if (n != null)
                Maestra(gMaestraInfo, Comprobante, UUID, n.NumEmpleado, n.FechaPago, n.FechaInicialPago, n.FechaFinalPago, n.PeriodicidadPago);
        }

        /// <summary>
        /// Primera nómina 1.2 del comprobante, o null
        /// </summary>
        public N12.NominaEntity CreateNomina12Object3_3(DataSet DataSet, Comprobante Comprobante)
        {
            return CreateNomina12Object3_3_List(DataSet, Comprobante).FirstOrDefault();
        }

        /// <summary>
        /// Nóminas 1.2 del complemento del comprobante
        /// </summary>
        public List<N12.NominaEntity> CreateNomina12Object3_3_List(DataSet DataSet, Comprobante Comprobante)
        {
            return Nominas(Comprobante, NS12).Select(Nomina12).ToList();
        }

        /// <summary>
        /// Nóminas 1.1 del complemento del comprobante
        /// </summary>
        public List<N11.NominaEntity> CreateNominaObject_List(string FileName, Comprobante Comprobante)
        {
            return Nominas(Comprobante, NS11).Select(Nomina11).ToList();
        }

        /// <summary>
        /// Renglones del libro (sin guardar) de todas las nóminas 1.2 del comprobante
        /// </summary>
        public CLS_BookDataset GetNomina12BookDataSet(string FileName, Comprobante Comprobante, string UUID)
        {
            // All nóminas append their rows to one table, each with its own receipt columns and
            // key. GetNomina12BookDataSet_List instead gives each nómina its own dataset.
            return Libro(CreateNomina12Object3_3_List(null, Comprobante), (t, n) => Renglones(t, n, Comprobante, UUID));
        }

        /// <summary>
        /// Renglones del libro (sin guardar), uno por cada nómina 1.2 del comprobante
        /// </summary>
        public List<CLS_BookDataset> GetNomina12BookDataSet_List(string FileName, Comprobante Comprobante, string UUID)
        {
            return CreateNomina12Object3_3_List(null, Comprobante).Select(n => Libro(new[] { n }, (t, x) => Renglones(t, x, Comprobante, UUID))).ToList();
        }

        /// <summary>
        /// Renglones del libro (sin guardar) de todas las nóminas 1.1 del comprobante
        /// </summary>
        public CLS_BookDataset GetNominaBookDataSet(string FileName, Comprobante Comprobante, string UUID)
        {
            return Libro(CreateNominaObject_List(FileName, Comprobante), (t, n) => Renglones(t, n, Comprobante, UUID));
        }

        /// <summary>
        /// Renglones del libro (sin guardar), uno por cada nómina 1.1 del comprobante
        /// </summary>
        public List<CLS_BookDataset> GetNominaBookDataSet_List(string FileName, Comprobante Comprobante, string UUID)
        {
            return CreateNominaObject_List(FileName, Comprobante).Select(n => Libro(new[] { n }, (t, x) => Renglones(t, x, Comprobante, UUID))).ToList();
        }

        #endregion

        #region "Métodos privados"

        private string HeaderTable()
        {
            // The physical table name is looked up again on every call, by book name, over the
            // DAL's connection.
            return new CLS_MAESTRA { ConnectionString = dal.ConnectionString }.GetHeaderTableName(dal.BookName);
        }

        private void CreateIndex(string name, string column)
        {
            // The existence check reads sys.indexes by name alone, across all tables. An index
            // with this name on any table therefore makes the call a no-op; otherwise the index is
            // created on the header table.
            SqlHelper.ExecuteNonQuery(string.Format("IF NOT EXISTS (SELECT * FROM sys.indexes WHERE name = '{0}') CREATE INDEX [{0}] ON [{1}] ([{2}])", name, HeaderTable(), column), dal.ConnectionString);
        }

        /// <summary>
        /// Id del reporte con ese nombre; si no existe lo da de alta con su consulta y preguntas
        /// </summary>
        private static int Reporte(string name, string description, CLS_ReportInfo.eReportType type, string sql, List<CLS_ReportQuestionInfo> questions)
        {
            // A report counts as existing only when it is found with a positive Id. Otherwise a
            // new one is saved with its questions, and the Id returned by Save is passed on. The
            // SQL and questions of an existing report are not updated here.
            CLS_ReportBAL reportBAL = new CLS_ReportBAL();
            CLS_ReportInfo report = reportBAL.GetReport(name);
            if (report != null && report.Id > 0)
                return report.Id;
            return reportBAL.Save(new CLS_ReportInfo { Name = name, Description = description, ReportType = type, ActualizarPorChk = true, SQLStatement = sql }, questions);
        }

        /// <summary>
        /// Tipo de campo por el nombre de la propiedad de los nombres de campo
        /// </summary>
        private static string Tipo(string name)
        {
            // The checks run in order and the first match wins, so names starting with Fecha are
            // dates before any other test. The regex matches anywhere in the name, except
            // HorasExtra, which is anchored. HorasExtra itself is numeric, as are
            // ImportePagadoHorasExtra (through Importe), DiasHorasExtra and NumDiasPagados
            // (through Dias). TipoHorasExtra and Antiguedad fall through to text boxes.
            return name.StartsWith("Fecha") ? CLS_Template_Fields.FIELD_TYPE_DATE
                : name == "IsCanceled" || name == "IsInGuardata" || name == "Procesado" ? CLS_Template_Fields.FIELD_TYPE_CHECKBOX
                : name == "ComprobanteId" || name == "ComprobanteBookId" || name == "IdBitacora" ? "Int"
                : Regex.IsMatch(name, "Importe|Total|Subtotal|Dias|^HorasExtra$|Salario|Monto|Porcentaje|Accion|Jubilacion|Separacion|Subsidio|Compensacion|Descuento") ? CLS_Template_Fields.FIELD_TYPE_TEXTBOX_NUMERIC
                : CLS_Template_Fields.FIELD_TYPE_TEXTBOX;
        }

        /// <summary>
        /// Fecha de pago, periodicidad, tipo (descripción del primer concepto) y clave de la nómina:
        /// RFC-empleado-inicio-fin-UUID sin guiones-tipo sin espacios
        /// </summary>
        private static void Maestra(CLS_gMaestraInfo m, Comprobante c, string uuid, string numEmpleado, DateTime fechaPago, DateTime inicial, DateTime final, string periodicidad)
        {
            m.FechaPago = fechaPago;
            m.PeriodicidadPago = periodicidad;
            // Conceptos[0] must exist. Its description is both the payroll type here and part of
            // the key built by Clave.
            m.TipoNomina = c.Conceptos[0].descripcion;
            m.ClaveNomina = Clave(c, numEmpleado, inicial, final, uuid);
        }

        private static string Clave(Comprobante c, string numEmpleado, DateTime inicial, DateTime final, string uuid)
        {
            // The parts are joined with hyphens: receptor RFC, employee number, start and end
            // dates as dd-MM-yyyy, the UUID without its hyphens, and the first concept's
            // description without spaces. For example, UUID AB-12 becomes AB12 and description
            // Pago de nomina becomes Pagodenomina; other characters are kept. The same function
            // feeds the master info and every book row.
            return string.Format("{0}-{1}-{2:dd-MM-yyyy}-{3:dd-MM-yyyy}-{4}-{5}", c.Receptor.rfc, numEmpleado, inicial, final, uuid.Replace("-", string.Empty), c.Conceptos[0].descripcion.Replace(" ", string.Empty));
        }

        /// <summary>
        /// Nodos Nomina del espacio de nombres indicado en el Complemento del comprobante
        /// </summary>
        private static IEnumerable<XmlElement> Nominas(Comprobante c, string ns)
        {
            // Only the elements directly in Complemento.Any are examined, matched by local name
            // and namespace URI.
            return c.Complemento.Any.Where(e => e.LocalName == "Nomina" && e.NamespaceURI == ns);
        }

        private static IEnumerable<XmlElement> Hijos(XmlElement e, string name)
        {
            // A null parent yields an empty sequence, which lets callers chain Hijo(Hijo(...)) and
            // pass absent wrappers to Nodos without checks. Only direct child elements are
            // returned.
            return e == null ? Enumerable.Empty<XmlElement>() : e.ChildNodes.OfType<XmlElement>().Where(h => h.LocalName == name);
        }

        private static XmlElement Hijo(XmlElement e, string name)
        {
            return Hijos(e, name).FirstOrDefault();
        }

        /// <summary>
        /// Entidad con los atributos del nodo en las propiedades de igual nombre (sin distinguir
        /// mayúsculas); null si no hay nodo
        /// </summary>
        private static T Nodo<T>(XmlElement e) where T : class, new()
        {
            // A missing node gives null rather than an empty entity, so callers use ?. or null
            // checks for optional nodes.
            if (e == null)
                return null;
            T o = new T();
            foreach (XmlAttribute a in e.Attributes)
            {
                // Attributes are matched to public instance properties ignoring case. Attributes
                // with no such property are skipped, as are properties of reference types other
                // than string. Conversion uses the invariant culture, so 1500.50 parses as a
                // decimal whatever the thread culture. A value that cannot be converted throws and
                // stops the whole parse.
                PropertyInfo p = typeof(T).GetProperty(a.LocalName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (p != null && (p.PropertyType == typeof(string) || p.PropertyType.IsValueType))
                    p.SetValue(o, Convert.ChangeType(a.Value, p.PropertyType, CultureInfo.InvariantCulture), null);
            }
            return o;
        }

        private static List<T> Nodos<T>(XmlElement e, string name) where T : class, new()
        {
            // One entity is created per matching direct child, in document order; the result is an
            // empty list when the parent is null.
            return Hijos(e, name).Select(Nodo<T>).ToList();
        }

        /// <summary>
        /// Complemento de nómina 1.2 (nomina12.xsd del SAT)
        /// </summary>
        private static N12.NominaEntity Nomina12(XmlElement e)
        {
            N12.NominaEntity n = Nodo<N12.NominaEntity>(e);
            // The Receptor node is required: without it Nodo returns null, and the assignment of
            // SubContrataciones dereferences n.Receptor. Percepciones and Deducciones are assigned
            // only when their nodes are present.
            XmlElement receptor = Hijo(e, "Receptor"), percepciones = Hijo(e, "Percepciones"), deducciones = Hijo(e, "Deducciones");
            n.Emisor = Nodo<N12.EmisorEntity>(Hijo(e, "Emisor"));
            if (n.Emisor != null)
                n.Emisor.EntidadSNCF = Nodo<N12.EntidadSNCFEntity>(Hijo(Hijo(e, "Emisor"), "EntidadSNCF"));
            n.Receptor = Nodo<N12.ReceptorEntity>(receptor);
            n.Receptor.SubContrataciones = Nodos<N12.SubContratacionEntity>(receptor, "SubContratacion");
            if (percepciones != null)
            {
                n.Percepciones = Nodo<N12.PercepcionesEntity>(percepciones);
                // Each Percepcion carries its own AccionesOTitulos and HorasExtra children.
                // Renglones writes those H rows right after their percepción.
                n.Percepciones.Percepciones = Hijos(percepciones, "Percepcion").Select(x =>
                {
                    N12.PercepcionEntity p = Nodo<N12.PercepcionEntity>(x);
                    p.AccionesOTitulos = Nodo<N12.AccionesOTitulosEntity>(Hijo(x, "AccionesOTitulos"));
                    p.HorasExtra = Nodos<N12.HorasExtraEntity>(x, "HorasExtra");
                    return p;
                }).ToList();
                n.Percepciones.JubilacionPensionRetiro = Nodo<N12.JubilacionPensionRetiroEntity>(Hijo(percepciones, "JubilacionPensionRetiro"));
                n.Percepciones.SeparacionIndemnizacion = Nodo<N12.SeparacionIndemnizacionEntity>(Hijo(percepciones, "SeparacionIndemnizacion"));
            }
            if (deducciones != null)
            {
                n.Deducciones = Nodo<N12.DeduccionesEntity>(deducciones);
                n.Deducciones.Deducciones = Nodos<N12.DeduccionEntity>(deducciones, "Deduccion");
            }
            // OtrosPagos and Incapacidades always end up as lists, empty when the wrapper is
            // absent, because Hijos accepts a null parent.
            n.OtrosPagos = Hijos(Hijo(e, "OtrosPagos"), "OtroPago").Select(x =>
            {
                N12.OtroPagoEntity o = Nodo<N12.OtroPagoEntity>(x);
                o.SubsidioAlEmpleo = Nodo<N12.SubsidioAlEmpleoEntity>(Hijo(x, "SubsidioAlEmpleo"));
                o.CompensacionSaldosAFavor = Nodo<N12.CompensacionSaldosAFavorEntity>(Hijo(x, "CompensacionSaldosAFavor"));
                return o;
            }).ToList();
            n.Incapacidades = Nodos<N12.IncapacidadEntity>(Hijo(e, "Incapacidades"), "Incapacidad");
            return n;
        }

        /// <summary>
        /// Complemento de nómina 1.1 (nomina11.xsd del SAT)
        /// </summary>
        private static N11.NominaEntity Nomina11(XmlElement e)
        {
            N11.NominaEntity n = Nodo<N11.NominaEntity>(e);
            XmlElement percepciones = Hijo(e, "Percepciones"), deducciones = Hijo(e, "Deducciones");
            // The entity property's name differs from the SalarioBaseCotApor attribute, so Nodo's
            // name match skips it. It is parsed here instead, with the invariant culture, and
            // defaults to 0 when absent.
            n.SalarioBaseCotApoor = e.HasAttribute("SalarioBaseCotApor") ? decimal.Parse(e.GetAttribute("SalarioBaseCotApor"), CultureInfo.InvariantCulture) : 0;
            if (percepciones != null)
            {
                n.PercepcionesEntity = Nodo<N11.PercepcionesEntity>(percepciones);
                n.PercepcionesEntity.PersepcionEntity = Nodos<N11.PercepcionEntity>(percepciones, "Percepcion");
            }
            if (deducciones != null)
            {
                n.DeduccionesEntity = Nodo<N11.DeduccionesEntity>(deducciones);
                n.DeduccionesEntity.DeduccionEntity = Nodos<N11.DeduccionEntity>(deducciones, "Deduccion");
            }
            n.IncapacidadEntity = Nodos<N11.IncapacidadEntity>(Hijo(e, "Incapacidades"), "Incapacidad");
            // In 1.1, overtime entries sit under a HorasExtras wrapper at nómina level, not under
            // each percepción.
            n.HorasExtraEntity = Nodos<N11.HorasExtraEntity>(Hijo(e, "HorasExtras"), "HorasExtra");
            return n;
        }

        /// <summary>
        /// Libro vacío de recibos con los renglones de las nóminas indicadas
        /// </summary>
        private CLS_BookDataset Libro<T>(IEnumerable<T> nominas, Action<DataTable, T> renglones)
        {
            // Rows go only into the in-memory HeaderTable. Nothing reaches the database until the
            // caller runs Update, as Save does.
            CLS_BookDataset libro = new CLS_BookDataset(dal.BookName, null, null, dal.ConnectionString);
            foreach (T n in nominas)
                renglones(libro.HeaderTable, n);
            return libro;
        }

        /// <summary>
        /// Datos del comprobante comunes a los renglones de un recibo
        /// </summary>
        private object[] Recibo(Comprobante c, string clave, decimal subtotal, decimal total)
        {
            var d = c.Receptor.Domicilio;
            // Entries alternate column name and value, the layout Renglon expects. Series_Folios
            // concatenates serie and folio, so serie A and folio 10 give A10. Every receipt is
            // written as not canceled. Conceptos[0] and the receptor's Domicilio must exist.
            return new object[]
            {
                f.Serie, c.serie, f.Folio, c.folio, f.Series_Folios, c.serie + c.folio, f.Moneda, c.Moneda, f.TipodeCambio, c.TipoCambio, f.RFC, c.Receptor.rfc, f.RazonSocial, c.Receptor.nombre,
                f.Calle, d.calle, f.NoExterior, d.noExterior, f.NoInterior, d.noInterior, f.Referencia, d.referencia, f.Colonia, d.colonia, f.Localidad, d.localidad,
                f.Municipio, d.municipio, f.Estado, d.estado, f.Pais, d.pais, f.CodigoPostal, d.codigoPostal, f.MetodoPago, c.metodoDePago, f.CondicionesDePago, c.condicionesDePago,
                f.FormaPago, c.formaDePago, f.ConceptoPago, c.Conceptos[0].descripcion, f.Subtotal, subtotal, f.Total, total, f.ClaveNomina, clave, f.IsCanceled, false
            };
        }

        /// <summary>
        /// Agrega un renglón con los valores comunes y los propios (pares columna, valor); nulos y
        /// fechas anteriores a 1753 quedan en NULL
        /// </summary>
        private static void Renglon(DataTable table, object[] comunes, params object[] propios)
        {
            DataRow row = table.NewRow();
            // Common pairs are written first and own pairs after, so an own value for the same
            // column overwrites the common one. Nulls and dates before 1753, the lower bound of
            // SQL Server datetime, become DBNull, so a value such as DateTime.MinValue is stored
            // as NULL.
            foreach (object[] pares in new[] { comunes, propios })
                for (int i = 0; i < pares.Length; i += 2)
                    row[(string)pares[i]] = pares[i + 1] == null || pares[i + 1] is DateTime && ((DateTime)pares[i + 1]).Year < 1753 ? DBNull.Value : pares[i + 1];
            table.Rows.Add(row);
        }

        private void Renglones(DataTable table, N12.NominaEntity n, Comprobante c, string uuid)
        {
            N12.ReceptorEntity r = n.Receptor;
            N12.JubilacionPensionRetiroEntity j = n.Percepciones.JubilacionPensionRetiro;
            N12.SeparacionIndemnizacionEntity s = n.Percepciones.SeparacionIndemnizacion;
            // The subtotal is percepciones plus otros pagos, and the total subtracts deducciones:
            // 10000 + 500 = 10500, and 10500 - 1200 = 9300. The shared array appends the nómina,
            // emisor, receptor, jubilación and separación values to Recibo's, and ?. turns absent
            // optional nodes into null.
            object[] h = Recibo(c, Clave(c, r.NumEmpleado, n.FechaInicialPago, n.FechaFinalPago, uuid), n.TotalPercepciones + n.TotalOtrosPagos, n.TotalPercepciones + n.TotalOtrosPagos - n.TotalDeducciones).Concat(new object[]
            {
                f.Version, n.Version, f.TipoNomina, n.TipoNomina, f.FechaPago, n.FechaPago, f.FechaInicialPago, n.FechaInicialPago, f.FechaFinalPago, n.FechaFinalPago, f.NumDiasPagados, n.NumDiasPagados,
                f.RegistroPatronal, n.Emisor?.RegistroPatronal, f.EmisorCurp, n.Emisor?.Curp, f.RfcPatronOrigen, n.Emisor?.RfcPatronOrigen,
                f.OrigenRecurso, n.Emisor?.EntidadSNCF?.OrigenRecurso, f.MontoRecursoPropio, n.Emisor?.EntidadSNCF?.MontoRecursoPropio,
                f.CURP, r.Curp, f.NumSeguridadSocial, r.NumSeguridadSocial, f.FechaInicioRelLaboral, r.FechaInicioRelLaboral, f.Antiguedad, r.Antigüedad, f.TipoContrato, r.TipoContrato,
                f.Sindicalizado, r.Sindicalizado, f.TipoJornada, r.TipoJornada, f.TipoRegimen, r.TipoRegimen, f.NumEmpleado, r.NumEmpleado, f.Departamento, r.Departamento, f.Puesto, r.Puesto,
                f.RiesgoPuesto, r.RiesgoPuesto, f.PeriodicidadPago, r.PeriodicidadPago, f.Banco, r.Banco, f.CuentaBancaria, r.CuentaBancaria, f.SalarioBaseCotApor, r.SalarioBaseCotApor,
                f.SalarioDiarioIntegrado, r.SalarioDiarioIntegrado, f.ClaveEntFed, r.ClaveEntFed,
                f.JubilacionTotalPagado, j?.TotalUnaExhibicion, f.JubilacionTotalPacialidad, j?.TotalParcialidad, f.JubilacionMontoDiario, j?.MontoDiario,
                f.JubilacionIngresoAcumulable, j?.IngresoAcumulable, f.JubilacionIngresoNoAcumulable, j?.IngresoNoAcumulable,
                f.SeparacionTotalPagado, s?.TotalPagado, f.SeparacionNumAniosServicio, s?.NumAñosServicio, f.SeparacionUltimoSueldoMensOrd, s?.UltimoSueldoMensOrd,
                f.SeparacionIngresoAcumulable, s?.IngresoAcumulable, f.SeparacionIngresoNoAcumulable, s?.IngresoNoAcumulable
            }).ToArray();
            // The row count taken before the loops shows whether the receipt produced any movement
            // row. If none did, a single row with only the shared values is added, so every nómina
            // still appears in the book.
            int count = table.Rows.Count;
            foreach (N12.PercepcionEntity p in n.Percepciones.Percepciones)
            {
                Renglon(table, h, f.TipoPercepcion_Deduccion, "P", f.TipoMovimiento, p.TipoPercepcion, f.Clave, p.Clave, f.Concepto, p.Concepto, f.ImporteGravado, p.ImporteGravado, f.ImporteExento, p.ImporteExento,
                    f.AccionValorMercado, p.AccionesOTitulos?.ValorMercado, f.AccionPrecioAlOtorgarse, p.AccionesOTitulos?.PrecioAlOtorgarse);
                // H rows repeat the owning percepción's Clave but set no TipoMovimiento.
                foreach (N12.HorasExtraEntity x in p.HorasExtra)
                    Renglon(table, h, f.TipoPercepcion_Deduccion, "H", f.Clave, p.Clave, f.DiasHorasExtra, x.Dias, f.TipoHorasExtra, x.TipoHoras, f.HorasExtra, x.HorasExtra, f.ImportePagadoHorasExtra, x.ImportePagado);
            }
            foreach (N12.DeduccionEntity d in n.Deducciones.Deducciones)
                Renglon(table, h, f.TipoPercepcion_Deduccion, "D", f.TipoMovimiento, d.TipoDeduccion, f.Clave, d.Clave, f.Concepto, d.Concepto, f.DeduccionImporte, d.Importe);
            foreach (N12.OtroPagoEntity o in n.OtrosPagos)
                Renglon(table, h, f.TipoPercepcion_Deduccion, "O", f.TipoOtroPago, o.TipoOtroPago, f.OtroPagoClave, o.Clave, f.OtroPagoConcepto, o.Concepto, f.OtroPagoImporte, o.Importe,
                    f.OtroPagoSubsidioCausado, o.SubsidioAlEmpleo?.SubsidioCausado, f.CompensacionSaldoAFavor, o.CompensacionSaldosAFavor?.SaldoAFavor,
                    f.CompensacionAnio, o.CompensacionSaldosAFavor?.Año, f.CompensacionRemanenteSalFav, o.CompensacionSaldosAFavor?.RemanenteSalFav);
            foreach (N12.IncapacidadEntity i in n.Incapacidades)
                Renglon(table, h, f.TipoPercepcion_Deduccion, "I", f.DiasIncapacidad, i.DiasIncapacidad, f.TipoIncapacidad, i.TipoIncapacidad, f.ImporteMonetario, i.ImporteMonetario);
            foreach (N12.SubContratacionEntity x in r.SubContrataciones)
                Renglon(table, h, f.TipoPercepcion_Deduccion, "S", f.SubRFCLabora, x.RfcLabora, f.SubPorcentajeTiempo, x.PorcentajeTiempo);
            if (table.Rows.Count == count)
                Renglon(table, h);
        }

        private void Renglones(DataTable table, N11.NominaEntity n, Comprobante c, string uuid)
        {
            // In 1.1 the subtotal is gravado plus exento of percepciones, and the total subtracts
            // both deducción totals: 8000 + 2000 = 10000, minus 1500 + 0 gives 8500. Both
            // PercepcionesEntity and DeduccionesEntity must have been set by Nomina11.
            decimal subtotal = n.PercepcionesEntity.TotalGravado + n.PercepcionesEntity.TotalExento;
            object[] h = Recibo(c, Clave(c, n.NumEmpleado, n.FechaInicialPago, n.FechaFinalPago, uuid), subtotal, subtotal - n.DeduccionesEntity.TotalGravado - n.DeduccionesEntity.TotalExento).Concat(new object[]
            {
                f.Version, n.Version, f.RegistroPatronal, n.RegistroPatronal, f.NumEmpleado, n.NumEmpleado, f.CURP, n.Curp, f.TipoRegimen, n.TipoRegimen, f.NumSeguridadSocial, n.NumSeguridadSocial,
                f.FechaPago, n.FechaPago, f.FechaInicialPago, n.FechaInicialPago, f.FechaFinalPago, n.FechaFinalPago, f.NumDiasPagados, n.NumDiasPagados, f.Departamento, n.Departamento,
                f.CLABE, n.Clabe, f.Banco, n.Banco, f.FechaInicioRelLaboral, n.FechaInicioRelLaboral, f.Antiguedad, n.Antiguedad, f.Puesto, n.Puesto, f.TipoContrato, n.TipoContrato,
                f.TipoJornada, n.TipoJornada, f.PeriodicidadPago, n.PeriodicidadPago, f.SalarioBaseCotApor, n.SalarioBaseCotApoor, f.RiesgoPuesto, n.RiesgoPuesto, f.SalarioDiarioIntegrado, n.SalarioDiarioIntegrado
            }).ToArray();
            int count = table.Rows.Count;
            foreach (N11.PercepcionEntity p in n.PercepcionesEntity.PersepcionEntity)
                Renglon(table, h, f.TipoPercepcion_Deduccion, "P", f.TipoMovimiento, p.TipoPercepcion, f.Clave, p.Clave, f.Concepto, p.Concepto, f.ImporteGravado, p.ImporteGravado, f.ImporteExento, p.ImporteExento);
            // Unlike 1.2, deducciones fill the ImporteGravado and ImporteExento columns instead of
            // DeduccionImporte, and incapacidades fill DescuentoIncapacidad.
            foreach (N11.DeduccionEntity d in n.DeduccionesEntity.DeduccionEntity)
                Renglon(table, h, f.TipoPercepcion_Deduccion, "D", f.TipoMovimiento, d.TipoDeduccion, f.Clave, d.Clave, f.Concepto, d.Concepto, f.ImporteGravado, d.ImporteGravado, f.ImporteExento, d.ImporteExento);
            foreach (N11.IncapacidadEntity i in n.IncapacidadEntity)
                Renglon(table, h, f.TipoPercepcion_Deduccion, "I", f.DiasIncapacidad, i.DiasIncapacidad, f.TipoIncapacidad, i.TipoIncapacidad, f.DescuentoIncapacidad, i.Descuento);
            // 1.1 H rows come from the nómina-level list, so they carry no percepción Clave.
            foreach (N11.HorasExtraEntity x in n.HorasExtraEntity)
                Renglon(table, h, f.TipoPercepcion_Deduccion, "H", f.DiasHorasExtra, x.Dias, f.TipoHorasExtra, x.TipoHoras, f.HorasExtra, x.HorasExtra, f.ImportePagadoHorasExtra, x.ImportePagado);
            if (table.Rows.Count == count)
                Renglon(table, h);
        }

        #endregion
    }
}
