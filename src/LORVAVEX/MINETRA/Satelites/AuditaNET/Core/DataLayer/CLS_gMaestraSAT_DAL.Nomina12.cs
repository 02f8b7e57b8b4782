/*
 * Produces the SQL text that stores one payroll receipt and its detail lines, and returns it to
 * the caller without running it. The receipt-wide values come from a single row that
 * CLS_ReciboSAT_DAL fills from the payroll entity and the voucher. That row is escaped in place
 * once and then read by every insert. A column-list prefix is built once in _stbPagos and placed
 * in front of every detail insert. Each section of the payroll entity then writes rows in one
 * shared block layout, putting its own values into fixed slots. At the end, CLS_MAESTRA database
 * lookups supply the book id for the link row, and along the way null text fields on the caller's
 * entities are replaced with empty strings.
 */
using System;
using System.Data;
using System.Text;
using CFDLib.Entities.Complementos.Nomina12;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.DataLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer
{
    public partial class CLS_gMaestraSAT_DAL : CLS_gMaestraDAL
    {
        /// <summary>
        /// Builds the script for one payroll receipt without running it. It holds a header
        /// statement, then one insert per subcontracting entry, deduction, perception, overtime
        /// entry, retirement and severance data, other payment and disability, in that order. A
        /// final row links the receipt table to its book. gReciboSATTablename defaults to empty,
        /// but every insert uses it as the table name, so callers must supply it.
        /// </summary>
        public string BuildNomina12String(CLS_gMaestraInfo MaestraInfo, String ComprobanteHeaderTableName, NominaEntity Nomina12 = null, String gReciboSATTablename = "", Comprobante ComprobanteNomina = null)
        {
            #region Declarations
            // Holds the subcontracting entry being written. It is assigned and read only inside
            // the subcontracting loop, so no other section sees it.
            SubContratacionEntity subContrataions;
            // Collects the whole script in the order it is appended: the autocommit setting, the
            // header statement, every detail insert section by section, and then the book link
            // row. Its text is what the method returns.
            StringBuilder _stb = new StringBuilder();
            // Filled once before any section runs and never appended to afterwards, so every
            // ToString() call below yields the same prefix text. Appending to it inside a section
            // loop would change every later row of every section.
            StringBuilder _stbPagos = new StringBuilder();
            #endregion

            #region recibo sat
            // A new receipt data layer is created for each call, and nothing from it is kept once
            // the row has been read.
            CLS_ReciboSAT_DAL _rsDAL = new CLS_ReciboSAT_DAL();
            // Only the first row of the filled table is used, so an empty table throws here.
            DataRow _nomina12 = _rsDAL.FillRecibo12SAT(Nomina12, ComprobanteNomina, MaestraInfo.uuid).Rows[0];
            // The loop walks the filled table's own columns, not a fixed list, so a string column
            // added to that table is escaped too with no change here. Indexing _nomina12 by a name
            // the table lacks throws, so every resource key read below must exist as a column of
            // the filled table.
            foreach (DataColumn column in _nomina12.Table.Columns)
            {
                // Every writable string column of the filled row is escaped once, in place, here.
                // The _nomina12[...] values formatted below must therefore not be passed through
                // EscapeSqlLiteral again, or their quotes and backslashes would be doubled twice.
                // The pattern match skips DBNull. Read-only columns are skipped because assigning
                // to them throws.
                if (column.DataType == typeof(string) && !column.ReadOnly && _nomina12[column] is string text)
                    _nomina12[column] = EscapeSqlLiteral(text);
            }
            // With autocommit off, the statements below stay in one open transaction until the
            // session that runs the script commits.
            _stb.AppendLine("SET AUTOCOMMIT=0;");
            // Written once, before any detail row. The key value comes from the row that was
            // already escaped above.
            _stb.AppendLine(string.Format(StringResources.a(87711169), gReciboSATTablename, StringResources.a(87572861), _nomina12[StringResources.a(87572861)]));
            // _stbPagos holds the prefix shared by every detail insert: the two session-variable
            // selects and the column list. It is copied in front of each detail row, so @Year and
            // @Month are recomputed before every insert.
            _stbPagos.AppendLine(string.Format("SELECT @Year := YEAR({0}DocumentDateTime);", StringResources.a(87589757)));
            // ComprobanteHeaderTableName is joined directly to DocumentDateTime, so it must carry
            // its own separator. For example, "h." yields h.DocumentDateTime.
            _stbPagos.AppendLine(string.Format("SELECT @Month := MONTH({0}DocumentDateTime);", ComprobanteHeaderTableName));
            // The target table name goes into the statement as written, with no quoting or
            // escaping, so gReciboSATTablename must already be a usable table identifier. The two
            // literal column names come before the 103 resource-built ones.
            _stbPagos.AppendLine(string.Format("INSERT INTO {0} (l10_mx_edi_payment10001_idg10001, l10n_mx_edi_cfdi_name, ", gReciboSATTablename));
            // Below the two named columns, the column list is laid out in blocks: two blocks of
            // five, fifteen of six and one of three, 103 columns in all. Every detail branch
            // builds its values in the same shape: two five-blocks, eight six-blocks, one date
            // block of six, six more six-blocks and a closing three-block. A column added or moved
            // here must be added or moved at the same position in every branch.
            _stbPagos.Append(string.Format("{0}, {1}, {2}, {3}, {4}, ", StringResources.a(87572657), StringResources.a(87572653), StringResources.a(87572633), StringResources.a(87572726), StringResources.a(87572717)));
            // Second five-block of columns. In every section the last three of these columns take
            // the receipt row's values under the same keys.
            _stbPagos.Append(string.Format("{0}, {1}, {2}, {3}, {4}, ", StringResources.a(87572699), StringResources.a(87572785), StringResources.a(87609817), StringResources.a(87572782), StringResources.a(87572743)));
            // First six-block of columns. Its first key is the same one the header statement uses
            // as its key column, so the header and every detail row carry the same key value taken
            // from _nomina12.
            _stbPagos.Append(string.Format(StringResources.a(87708475), StringResources.a(87572861), StringResources.a(87572840), StringResources.a(87604898), StringResources.a(87572805), StringResources.a(87572913), StringResources.a(87572911)));
            // Second six-block. Its fourth and fifth columns are where each section writes its
            // item type and its own constant. Its first column is written empty in every section.
            _stbPagos.Append(string.Format(StringResources.a(87708475), StringResources.a(87572891), StringResources.a(87609684), StringResources.a(87572982), StringResources.a(87572973), StringResources.a(87572943), StringResources.a(87574055)));
            // Third six-block. Overtime rows put TipoHoras in its first column, and every other
            // section copies the receipt row here.
            _stbPagos.Append(string.Format(StringResources.a(87708475), StringResources.a(87574034), StringResources.a(87574026), StringResources.a(87574112), StringResources.a(87609703), StringResources.a(87574098), StringResources.a(87574088)));
            // This and the next two six-blocks take receipt values under matching keys in every
            // section and have no section-specific slots.
            _stbPagos.Append(string.Format(StringResources.a(87708475), StringResources.a(87574207), StringResources.a(87574161), StringResources.a(87574152), StringResources.a(87574244), StringResources.a(87574227), StringResources.a(87574211)));
            // Because the values of this block use the same keys as these column names, a renamed
            // column needs its key changed both here and in the matching value block of each
            // branch.
            _stbPagos.Append(string.Format(StringResources.a(87708475), StringResources.a(87574309), StringResources.a(87574315), StringResources.a(87574287), StringResources.a(87574394), StringResources.a(87574358), StringResources.a(87574339)));
            _stbPagos.Append(string.Format(StringResources.a(87708475), StringResources.a(87614266), StringResources.a(87574460), StringResources.a(87574441), StringResources.a(87574425), StringResources.a(87574414), StringResources.a(87574500)));
            // Seventh six-block. Its first and fourth columns take Concepto and Clave on
            // deduction, perception, overtime and retirement rows and are empty in the other
            // sections. Its last column gets the receipt value through ToString.
            _stbPagos.Append(string.Format(StringResources.a(87708475), StringResources.a(87574506), StringResources.a(87574468), StringResources.a(87573559), StringResources.a(87573549), StringResources.a(87573522), StringResources.a(87573507)));
            // Eighth six-block. Its fifth column is empty in most sections, holds the other
            // payment's Concepto, and holds 0 for disabilities. Its last column is a receipt date
            // formatted with the shared date format resource.
            _stbPagos.Append(string.Format(StringResources.a(87708475), StringResources.a(87573616), StringResources.a(87573601), StringResources.a(87573593), StringResources.a(87573685), StringResources.a(87573666), StringResources.a(87573636)));
            // Ninth block, the date block. Its first three columns take receipt dates in the same
            // format, and its last three are two zeros and a fixed resource that are the same in
            // every section.
            _stbPagos.Append(string.Format(StringResources.a(87708475), StringResources.a(87573745), StringResources.a(87573718), StringResources.a(87573704), StringResources.a(87573792), StringResources.a(87573790), StringResources.a(87573770)));
            // Tenth six-block. It opens with a fixed resource, 0 and 1 in every section. Its fifth
            // column varies: a receipt value in most sections, 0 for subcontracting and
            // TipoIncapacidad for disabilities.
            _stbPagos.Append(string.Format(StringResources.a(87708475), StringResources.a(87573871), StringResources.a(87573828), StringResources.a(87573936), StringResources.a(87609832), StringResources.a(87573933), StringResources.a(87573892)));
            // Eleventh six-block: receipt values under matching keys, except that overtime rows
            // put ImportePagado in its last column.
            _stbPagos.Append(string.Format(StringResources.a(87708475), StringResources.a(87614250), StringResources.a(87574002), StringResources.a(87573970), StringResources.a(87579190), StringResources.a(87579182), StringResources.a(87579162)));
            // Twelfth six-block, where per-item amounts begin. Perceptions and overtime put their
            // taxed and exempt amounts in the first two columns, overtime adds hours and days, and
            // disabilities put DiasIncapacidad in the fourth.
            _stbPagos.Append(string.Format(StringResources.a(87708475), StringResources.a(87579237), StringResources.a(87579229), StringResources.a(87579210), StringResources.a(87579302), StringResources.a(87579289), StringResources.a(87579377)));
            // Thirteenth six-block. Its first two columns hold receipt values, except that
            // subcontracting puts PorcentajeTiempo in the second. Perception and overtime rows put
            // the share market value and grant price in the third and fourth columns, and
            // retirement puts its two totals in the fifth and sixth.
            _stbPagos.Append(string.Format(StringResources.a(87708475), StringResources.a(87579351), StringResources.a(87579339), StringResources.a(87579438), StringResources.a(87579394), StringResources.a(87579501), StringResources.a(87579461)));
            // Fourteenth six-block. It is zero on most rows; retirement starts it with MontoDiario
            // and both income amounts, and severance ends it with TotalPagado, years of service
            // and last salary.
            _stbPagos.Append(string.Format(StringResources.a(87708475), StringResources.a(87579576), StringResources.a(87579536), StringResources.a(87579638), StringResources.a(87579606), StringResources.a(87579598), StringResources.a(87578669)));
            // Fifteenth six-block. Severance starts it with its two income amounts, and other
            // payments put Importe, the caused subsidy and the year in its third, fourth and sixth
            // columns. Elsewhere it is all zero.
            _stbPagos.Append(string.Format(StringResources.a(87708475), StringResources.a(87578637), StringResources.a(87578723), StringResources.a(87578691), StringResources.a(87578810), StringResources.a(87578757), StringResources.a(87578852)));
            // Closing three columns, built with a three-slot format resource. The deduction amount
            // goes in the middle, the other payment's two balances in the first two, and the
            // disability's ImporteMonetario in the last.
            _stbPagos.Append(string.Format(StringResources.a(87706603), StringResources.a(87578846), StringResources.a(87578917), StringResources.a(87578911)));
            #endregion

            #region concepto
            // Nomina12 must not be null despite its default. Its Receptor is read here without a
            // check, and the later sections read Nomina12 the same way.
            if (Nomina12.Receptor.SubContrataciones != null)
            {
                // With a list that is present but empty, the loop body is never reached, so no
                // subcontracting row is written.
                if (Nomina12.Receptor.SubContrataciones.Count > 0)
                {
                    // One detail insert per entry, in list order, and all of them come before any
                    // deduction row.
                    foreach (var item in Nomina12.Receptor.SubContrataciones)
                    {
                        // Each pass reuses the method-level variable for the current entry.
                        subContrataions = item;
                        // Null text fields are replaced on the caller's entity itself, so this
                        // method modifies the NominaEntity passed in. The script text would be the
                        // same with null, since string.Format renders null as empty.
                        if (subContrataions.RfcLabora == null) subContrataions.RfcLabora = string.Empty;

                        // PorcentajeTiempo is read once per entry and written later, in the
                        // thirteenth six-block.
                        var _qty = subContrataions.PorcentajeTiempo;

                        // Each detail insert starts with the shared column list and the current
                        // user's initials.
                        _stb.AppendLine(string.Format(StringResources.a(87708440), _stbPagos.ToString(), LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales));
                        // Subcontracting puts RfcLabora in the fifth value, where the other
                        // sections put a receipt value.
                        _stb.Append(string.Format(StringResources.a(87708504), _nomina12[StringResources.a(87572657)], _nomina12[StringResources.a(87572653)], _nomina12[StringResources.a(87572633)], _nomina12[StringResources.a(87572726)], EscapeSqlLiteral(subContrataions.RfcLabora)));
                        // The first two values of this block stay empty here and in every section
                        // except other payments, which put TipoOtroPago and Clave there.
                        _stb.Append(string.Format(StringResources.a(87708504), string.Empty, string.Empty, _nomina12[StringResources.a(87609817)], _nomina12[StringResources.a(87572782)], _nomina12[StringResources.a(87572743)]));
                        // First six-block of values, copied from the receipt row. It is the same
                        // in every section and opens with the key value the header statement also
                        // uses.
                        _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87572861)], _nomina12[StringResources.a(87572840)], _nomina12[StringResources.a(87604898)], _nomina12[StringResources.a(87572805)], _nomina12[StringResources.a(87572913)], _nomina12[StringResources.a(87572911)]));
                        // Subcontracting leaves the fourth and fifth values of this block empty.
                        // Every other section puts its own item type in the fourth and a fixed,
                        // section-specific constant in the fifth, so rows from different sections
                        // differ in that column.
                        _stb.Append(string.Format(StringResources.a(87661581), string.Empty, _nomina12[StringResources.a(87609684)], _nomina12[StringResources.a(87572982)], string.Empty, string.Empty, _nomina12[StringResources.a(87574055)]));
                        // This block and the next three repeat receipt values unchanged. Every
                        // section writes them the same way, so a column change there must be
                        // repeated in all eight branch copies.
                        _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87574034)], _nomina12[StringResources.a(87574026)], _nomina12[StringResources.a(87574112)], _nomina12[StringResources.a(87609703)], _nomina12[StringResources.a(87574098)], _nomina12[StringResources.a(87574088)]));
                        _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87574207)], _nomina12[StringResources.a(87574161)], _nomina12[StringResources.a(87574152)], _nomina12[StringResources.a(87574244)], _nomina12[StringResources.a(87574227)], _nomina12[StringResources.a(87574211)]));
                        _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87574309)], _nomina12[StringResources.a(87574315)], _nomina12[StringResources.a(87574287)], _nomina12[StringResources.a(87574394)], _nomina12[StringResources.a(87574358)], _nomina12[StringResources.a(87574339)]));
                        _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87614266)], _nomina12[StringResources.a(87574460)], _nomina12[StringResources.a(87574441)], _nomina12[StringResources.a(87574425)], _nomina12[StringResources.a(87574414)], _nomina12[StringResources.a(87574500)]));
                        // ToString() on the last value turns DBNull into empty text, which is also
                        // what string.Format would print for it.
                        _stb.Append(string.Format(StringResources.a(87661581), string.Empty, _nomina12[StringResources.a(87574468)], _nomina12[StringResources.a(87573559)], string.Empty, string.Empty, _nomina12[StringResources.a(87573507)].ToString()));
                        // The date here uses the same format resource as the date block that
                        // follows. Every receipt date column read this way must hold a value that
                        // Convert.ToDateTime accepts.
                        _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87573616)], _nomina12[StringResources.a(87573601)], _nomina12[StringResources.a(87573593)], _nomina12[StringResources.a(87573685)], string.Empty, Convert.ToDateTime(_nomina12[StringResources.a(87573636)]).ToString(StringResources.a(87612144))));
                        // Convert.ToDateTime throws on DBNull, so these date columns, and the one
                        // at the end of the block above, must be filled for every receipt.
                        _stb.Append(string.Format(StringResources.a(87708583), Convert.ToDateTime(_nomina12[StringResources.a(87573745)]).ToString(StringResources.a(87612144)), Convert.ToDateTime(_nomina12[StringResources.a(87573718)]).ToString(StringResources.a(87612144)), Convert.ToDateTime(_nomina12[StringResources.a(87573704)]).ToString(StringResources.a(87612144)), 0, 0, StringResources.a(87708546)));
                        // Subcontracting writes 0 in the fifth value. Deductions, perceptions and
                        // other payments carry the receipt's value there, and disabilities carry
                        // TipoIncapacidad.
                        _stb.Append(string.Format(StringResources.a(87708475), StringResources.a(87708667), 0, 1, _nomina12[StringResources.a(87609832)], 0, _nomina12[StringResources.a(87573892)]));
                        // Eleventh block: six receipt values, the same in every section except
                        // overtime.
                        _stb.Append(string.Format(StringResources.a(87708475), _nomina12[StringResources.a(87614250)], _nomina12[StringResources.a(87574002)], _nomina12[StringResources.a(87573970)], _nomina12[StringResources.a(87579190)], _nomina12[StringResources.a(87579182)], _nomina12[StringResources.a(87579162)]));
                        // On subcontracting rows the twelfth block starts with two zeros, the
                        // slots where perceptions put their taxed and exempt amounts.
                        _stb.Append(string.Format(StringResources.a(87708475), 0, 0, _nomina12[StringResources.a(87579210)], _nomina12[StringResources.a(87579302)], _nomina12[StringResources.a(87579289)], _nomina12[StringResources.a(87579377)]));
                        // PorcentajeTiempo of the subcontracting entry takes the second value of
                        // this block.
                        _stb.Append(string.Format(StringResources.a(87708475), _nomina12[StringResources.a(87579351)], _qty, 0, 0, 0, 0));
                        // The fourteenth and fifteenth blocks are all zero for subcontracting.
                        _stb.Append(string.Format(StringResources.a(87708475), 0, 0, 0, 0, 0, 0));
                        _stb.Append(string.Format(StringResources.a(87708475), 0, 0, 0, 0, 0, 0));
                        // The three closing values are zero for subcontracting, and AppendLine
                        // ends them with a line break before the closing text.
                        _stb.AppendLine(string.Format(StringResources.a(87706603), 0, 0, 0));
                        // The same closing resource follows every detail insert in every section,
                        // so changing that one resource affects all rows.
                        _stb.AppendLine(StringResources.a(87708630));
                    }
                }
            }
            #region Deducciones
            // Deduction rows are written only when the container is present and its list has
            // items, with one insert per deduction.
            if (Nomina12.Deducciones != null && Nomina12.Deducciones.Deducciones.Count > 0)
            {
                // Deductions are written in list order, after all subcontracting rows.
                foreach (var item in Nomina12.Deducciones.Deducciones)
                {
                    // TipoDeduccion, Concepto and Clave are set to empty on the caller's entity
                    // when null.
                    if (item.TipoDeduccion == null) item.TipoDeduccion = string.Empty;
                    if (item.Concepto == null) item.Concepto = string.Empty;
                    if (item.Clave == null) item.Clave = string.Empty;

                    // Importe is held for the closing three-block, which is the only place the
                    // deduction amount appears.
                    var _amount = item.Importe;

                    // Same shared prefix and user initials as every other section.
                    _stb.AppendLine(string.Format(StringResources.a(87708440), _stbPagos.ToString(), LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales));
                    // Unlike subcontracting, the fifth value here is the receipt row's own value.
                    _stb.Append(string.Format(StringResources.a(87708504), _nomina12[StringResources.a(87572657)], _nomina12[StringResources.a(87572653)], _nomina12[StringResources.a(87572633)], _nomina12[StringResources.a(87572726)], _nomina12[StringResources.a(87572717)]));
                    _stb.Append(string.Format(StringResources.a(87708504), string.Empty, string.Empty, _nomina12[StringResources.a(87609817)], _nomina12[StringResources.a(87572782)], _nomina12[StringResources.a(87572743)]));
                    _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87572861)], _nomina12[StringResources.a(87572840)], _nomina12[StringResources.a(87604898)], _nomina12[StringResources.a(87572805)], _nomina12[StringResources.a(87572913)], _nomina12[StringResources.a(87572911)]));
                    // The deduction's TipoDeduccion fills the item-type slot, and the constant
                    // after it is one that only deduction rows carry.
                    _stb.Append(string.Format(StringResources.a(87661581), string.Empty, _nomina12[StringResources.a(87609684)], _nomina12[StringResources.a(87572982)], EscapeSqlLiteral(item.TipoDeduccion), StringResources.a(87606651), _nomina12[StringResources.a(87574055)]));
                    // This block and the next three are copied from the receipt row exactly as on
                    // subcontracting rows.
                    _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87574034)], _nomina12[StringResources.a(87574026)], _nomina12[StringResources.a(87574112)], _nomina12[StringResources.a(87609703)], _nomina12[StringResources.a(87574098)], _nomina12[StringResources.a(87574088)]));
                    _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87574207)], _nomina12[StringResources.a(87574161)], _nomina12[StringResources.a(87574152)], _nomina12[StringResources.a(87574244)], _nomina12[StringResources.a(87574227)], _nomina12[StringResources.a(87574211)]));
                    _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87574309)], _nomina12[StringResources.a(87574315)], _nomina12[StringResources.a(87574287)], _nomina12[StringResources.a(87574394)], _nomina12[StringResources.a(87574358)], _nomina12[StringResources.a(87574339)]));
                    _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87614266)], _nomina12[StringResources.a(87574460)], _nomina12[StringResources.a(87574441)], _nomina12[StringResources.a(87574425)], _nomina12[StringResources.a(87574414)], _nomina12[StringResources.a(87574500)]));
                    // The deduction's Concepto and Clave fill the slots that subcontracting leaves
                    // empty.
                    _stb.Append(string.Format(StringResources.a(87661581), EscapeSqlLiteral(item.Concepto), _nomina12[StringResources.a(87574468)], _nomina12[StringResources.a(87573559)], EscapeSqlLiteral(item.Clave), string.Empty, _nomina12[StringResources.a(87573507)].ToString()));
                    // The fifth value stays empty, as on subcontracting rows, and the date is
                    // formatted as in every section.
                    _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87573616)], _nomina12[StringResources.a(87573601)], _nomina12[StringResources.a(87573593)], _nomina12[StringResources.a(87573685)], string.Empty, Convert.ToDateTime(_nomina12[StringResources.a(87573636)]).ToString(StringResources.a(87612144))));
                    _stb.Append(string.Format(StringResources.a(87708583), Convert.ToDateTime(_nomina12[StringResources.a(87573745)]).ToString(StringResources.a(87612144)), Convert.ToDateTime(_nomina12[StringResources.a(87573718)]).ToString(StringResources.a(87612144)), Convert.ToDateTime(_nomina12[StringResources.a(87573704)]).ToString(StringResources.a(87612144)), 0, 0, StringResources.a(87708546)));
                    // Unlike subcontracting, which writes 0 here, the fifth value comes from the
                    // receipt row.
                    _stb.Append(string.Format(StringResources.a(87708475), StringResources.a(87708667), 0, 1, _nomina12[StringResources.a(87609832)], _nomina12[StringResources.a(87573933)], _nomina12[StringResources.a(87573892)]));
                    _stb.Append(string.Format(StringResources.a(87708475), _nomina12[StringResources.a(87614250)], _nomina12[StringResources.a(87574002)], _nomina12[StringResources.a(87573970)], _nomina12[StringResources.a(87579190)], _nomina12[StringResources.a(87579182)], _nomina12[StringResources.a(87579162)]));
                    // Twelfth block: two zeros, then receipt values, the same as on subcontracting
                    // rows.
                    _stb.Append(string.Format(StringResources.a(87708475), 0, 0, _nomina12[StringResources.a(87579210)], _nomina12[StringResources.a(87579302)], _nomina12[StringResources.a(87579289)], _nomina12[StringResources.a(87579377)]));
                    // The thirteenth block keeps the receipt's second value, where subcontracting
                    // writes PorcentajeTiempo.
                    _stb.Append(string.Format(StringResources.a(87708475), _nomina12[StringResources.a(87579351)], _nomina12[StringResources.a(87579339)], 0, 0, 0, 0));
                    _stb.Append(string.Format(StringResources.a(87708475), 0, 0, 0, 0, 0, 0));
                    _stb.Append(string.Format(StringResources.a(87708475), 0, 0, 0, 0, 0, 0));
                    // The deduction amount takes the middle one of the three closing values; the
                    // other two stay 0.
                    _stb.Append(string.Format(StringResources.a(87706603), 0, _amount, 0));
                    // Closing resource after the deduction's values.
                    _stb.AppendLine(StringResources.a(87708630));
                }
            }
            #endregion
            #region Percepciones
            // Within this section, each perception writes its own row, then one row per overtime
            // entry, then the retirement and severance rows if they are not written yet. For
            // example, two perceptions, the first with two overtime entries, plus retirement data
            // give this order: first perception, overtime, overtime, retirement, second
            // perception.
            if (Nomina12.Percepciones != null && Nomina12.Percepciones.Percepciones.Count > 0)
            {
                // These two flags live outside the loop, so retirement and severance rows are
                // written at most once per call, however many perceptions there are.
                bool _jubilacionEscrita = false;
                bool _separacionEscrita = false;
                // Both one-time rows are produced inside this loop. With no perceptions listed,
                // the section is skipped and neither row is written, even when its data is
                // present.
                foreach (var item in Nomina12.Percepciones.Percepciones)
                {
                    // Reset for each perception, so one item's share values never carry over into
                    // the next item's rows.
                    decimal _ValorMercado = 0;
                    decimal _PrecioAlOtorgarse = 0;

                    // Concepto and Clave are replaced on the caller's perception when null, before
                    // any of its rows is written.
                    if (item.Concepto == null) item.Concepto = string.Empty;
                    if (item.Clave == null) item.Clave = string.Empty;

                    // The taxed and exempt amounts are read once for the perception row. The
                    // overtime rows read them again from the item.
                    var _ImporteGravado = item.ImporteGravado;
                    var _ImporteExcento = item.ImporteExento;

                    // Share data is optional. Without AccionesOTitulos, market value and grant
                    // price stay 0. The overtime rows of this perception reuse both values.
                    if (item.AccionesOTitulos != null)
                    {
                        // Both share values go into the thirteenth block of the perception row and
                        // of each of its overtime rows.
                        _ValorMercado = item.AccionesOTitulos.ValorMercado;
                        _PrecioAlOtorgarse = item.AccionesOTitulos.PrecioAlOtorgarse;
                    }

                    // Same shared prefix and initials as every section.
                    _stb.AppendLine(string.Format(StringResources.a(87708440), _stbPagos.ToString(), LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales));
                    // The fifth value comes from the receipt row, as for deductions.
                    _stb.Append(string.Format(StringResources.a(87708504), _nomina12[StringResources.a(87572657)], _nomina12[StringResources.a(87572653)], _nomina12[StringResources.a(87572633)], _nomina12[StringResources.a(87572726)], _nomina12[StringResources.a(87572717)]));
                    _stb.Append(string.Format(StringResources.a(87708504), string.Empty, string.Empty, _nomina12[StringResources.a(87609817)], _nomina12[StringResources.a(87572782)], _nomina12[StringResources.a(87572743)]));
                    _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87572861)], _nomina12[StringResources.a(87572840)], _nomina12[StringResources.a(87604898)], _nomina12[StringResources.a(87572805)], _nomina12[StringResources.a(87572913)], _nomina12[StringResources.a(87572911)]));
                    // A null or empty TipoPercepcion writes empty text without calling
                    // EscapeSqlLiteral. The constant after it is one that only perception rows
                    // carry.
                    _stb.Append(string.Format(StringResources.a(87661581), string.Empty, _nomina12[StringResources.a(87609684)], _nomina12[StringResources.a(87572982)], string.IsNullOrEmpty(item.TipoPercepcion) ? string.Empty : EscapeSqlLiteral(item.TipoPercepcion), StringResources.a(87591760), _nomina12[StringResources.a(87574055)]));
                    _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87574034)], _nomina12[StringResources.a(87574026)], _nomina12[StringResources.a(87574112)], _nomina12[StringResources.a(87609703)], _nomina12[StringResources.a(87574098)], _nomina12[StringResources.a(87574088)]));
                    _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87574207)], _nomina12[StringResources.a(87574161)], _nomina12[StringResources.a(87574152)], _nomina12[StringResources.a(87574244)], _nomina12[StringResources.a(87574227)], _nomina12[StringResources.a(87574211)]));
                    _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87574309)], _nomina12[StringResources.a(87574315)], _nomina12[StringResources.a(87574287)], _nomina12[StringResources.a(87574394)], _nomina12[StringResources.a(87574358)], _nomina12[StringResources.a(87574339)]));
                    _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87614266)], _nomina12[StringResources.a(87574460)], _nomina12[StringResources.a(87574441)], _nomina12[StringResources.a(87574425)], _nomina12[StringResources.a(87574414)], _nomina12[StringResources.a(87574500)]));
                    // The perception's concept and key take the same slots as on deduction rows.
                    _stb.Append(string.Format(StringResources.a(87661581), EscapeSqlLiteral(item.Concepto), _nomina12[StringResources.a(87574468)], _nomina12[StringResources.a(87573559)], EscapeSqlLiteral(item.Clave), string.Empty, _nomina12[StringResources.a(87573507)].ToString()));
                    _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87573616)], _nomina12[StringResources.a(87573601)], _nomina12[StringResources.a(87573593)], _nomina12[StringResources.a(87573685)], string.Empty, Convert.ToDateTime(_nomina12[StringResources.a(87573636)]).ToString(StringResources.a(87612144))));
                    _stb.Append(string.Format(StringResources.a(87708583), Convert.ToDateTime(_nomina12[StringResources.a(87573745)]).ToString(StringResources.a(87612144)), Convert.ToDateTime(_nomina12[StringResources.a(87573718)]).ToString(StringResources.a(87612144)), Convert.ToDateTime(_nomina12[StringResources.a(87573704)]).ToString(StringResources.a(87612144)), 0, 0, StringResources.a(87708546)));
                    // The fifth value of the tenth block comes from the receipt row.
                    _stb.Append(string.Format(StringResources.a(87708475), StringResources.a(87708667), 0, 1, _nomina12[StringResources.a(87609832)], _nomina12[StringResources.a(87573933)], _nomina12[StringResources.a(87573892)]));
                    _stb.Append(string.Format(StringResources.a(87708475), _nomina12[StringResources.a(87614250)], _nomina12[StringResources.a(87574002)], _nomina12[StringResources.a(87573970)], _nomina12[StringResources.a(87579190)], _nomina12[StringResources.a(87579182)], _nomina12[StringResources.a(87579162)]));
                    // The perception's taxed and exempt amounts replace the two receipt values
                    // that other sections put at the start of this block. Decimals are formatted
                    // with the current culture, so the script assumes a period as decimal
                    // separator. A comma would split one value into two.
                    _stb.Append(string.Format(StringResources.a(87708475), _ImporteGravado, _ImporteExcento, 0, 0, 0, 0));
                    // Thirteenth block: receipt values first, then the share market value and
                    // grant price, which are 0 when the perception has no share data.
                    _stb.Append(string.Format(StringResources.a(87708475), _nomina12[StringResources.a(87579351)], _nomina12[StringResources.a(87579339)], _ValorMercado, _PrecioAlOtorgarse, 0, 0));
                    // The fourteenth and fifteenth blocks are zero on perception rows.
                    _stb.Append(string.Format(StringResources.a(87708475), 0, 0, 0, 0, 0, 0));
                    _stb.Append(string.Format(StringResources.a(87708475), 0, 0, 0, 0, 0, 0));
                    // The closing three-block is all zero, because the perception's amounts appear
                    // only in the twelfth block.
                    _stb.Append(string.Format(StringResources.a(87706603), 0, 0, 0));
                    // Closing resource for the perception row.
                    _stb.AppendLine(StringResources.a(87708630));

                    // One extra row per overtime entry, written right after its perception. These
                    // rows repeat the parent's taxed and exempt amounts and share values. Only
                    // TipoHoras, hours, days and ImportePagado come from the overtime entry.
                    if (item.HorasExtra != null)
                    {
                        // Whether the HorasExtra list is null or empty, no overtime rows are
                        // written.
                        foreach (var _itemHorasExtra in item.HorasExtra)
                        {
                            // Only TipoHoras is defaulted on the overtime entry; its numeric
                            // values are written as they are.
                            if (_itemHorasExtra.TipoHoras == null) _itemHorasExtra.TipoHoras = string.Empty;
                            if (item.Concepto == null) item.Concepto = string.Empty;
                            if (item.Clave == null) item.Clave = string.Empty;

                            // The parent's taxed and exempt amounts are read again for each
                            // overtime row, so every overtime row of one perception repeats the
                            // same two amounts.
                            var _ImporteGravado1 = item.ImporteGravado;
                            var _ImporteExcento1 = item.ImporteExento;
                            // Hours, days and the paid amount come from the overtime entry.
                            // Example: an entry with 3 hours, 2 days and ImportePagado 450.00
                            // writes 450.00 at the end of the eleventh block, and 3 and 2 as the
                            // third and fifth values of the twelfth.
                            var _HorasExtra = _itemHorasExtra.HorasExtra;
                            var _Dias = _itemHorasExtra.Dias;
                            var _ImportePagado = _itemHorasExtra.ImportePagado;

                            // Same shared prefix and initials as the parent perception row.
                            _stb.AppendLine(string.Format(StringResources.a(87708440), _stbPagos.ToString(), LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales));
                            // Five-block as on the parent perception row.
                            _stb.Append(string.Format(StringResources.a(87708504), _nomina12[StringResources.a(87572657)], _nomina12[StringResources.a(87572653)], _nomina12[StringResources.a(87572633)], _nomina12[StringResources.a(87572726)], _nomina12[StringResources.a(87572717)]));
                            _stb.Append(string.Format(StringResources.a(87708504), string.Empty, string.Empty, _nomina12[StringResources.a(87609817)], _nomina12[StringResources.a(87572782)], _nomina12[StringResources.a(87572743)]));
                            _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87572861)], _nomina12[StringResources.a(87572840)], _nomina12[StringResources.a(87604898)], _nomina12[StringResources.a(87572805)], _nomina12[StringResources.a(87572913)], _nomina12[StringResources.a(87572911)]));
                            // The constant in the fifth value differs from the one on the
                            // perception row. That is what separates overtime rows from their
                            // parent.
                            _stb.Append(string.Format(StringResources.a(87661581), string.Empty, _nomina12[StringResources.a(87609684)], _nomina12[StringResources.a(87572982)], string.IsNullOrEmpty(item.TipoPercepcion) ? string.Empty : EscapeSqlLiteral(item.TipoPercepcion), StringResources.a(87590027), _nomina12[StringResources.a(87574055)]));
                            // TipoHoras takes the first value of this block, which carries a
                            // receipt value in every other section.
                            _stb.Append(string.Format(StringResources.a(87661581), EscapeSqlLiteral(_itemHorasExtra.TipoHoras), _nomina12[StringResources.a(87574026)], _nomina12[StringResources.a(87574112)], _nomina12[StringResources.a(87609703)], _nomina12[StringResources.a(87574098)], _nomina12[StringResources.a(87574088)]));
                            // This block and the next two are copied from the receipt row, as on
                            // the parent.
                            _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87574207)], _nomina12[StringResources.a(87574161)], _nomina12[StringResources.a(87574152)], _nomina12[StringResources.a(87574244)], _nomina12[StringResources.a(87574227)], _nomina12[StringResources.a(87574211)]));
                            _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87574309)], _nomina12[StringResources.a(87574315)], _nomina12[StringResources.a(87574287)], _nomina12[StringResources.a(87574394)], _nomina12[StringResources.a(87574358)], _nomina12[StringResources.a(87574339)]));
                            _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87614266)], _nomina12[StringResources.a(87574460)], _nomina12[StringResources.a(87574441)], _nomina12[StringResources.a(87574425)], _nomina12[StringResources.a(87574414)], _nomina12[StringResources.a(87574500)]));
                            // The parent perception's Concepto and Clave fill the seventh block,
                            // not any text from the overtime entry.
                            _stb.Append(string.Format(StringResources.a(87661581), EscapeSqlLiteral(item.Concepto), _nomina12[StringResources.a(87574468)], _nomina12[StringResources.a(87573559)], EscapeSqlLiteral(item.Clave), string.Empty, _nomina12[StringResources.a(87573507)].ToString()));
                            _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87573616)], _nomina12[StringResources.a(87573601)], _nomina12[StringResources.a(87573593)], _nomina12[StringResources.a(87573685)], string.Empty, Convert.ToDateTime(_nomina12[StringResources.a(87573636)]).ToString(StringResources.a(87612144))));
                            _stb.Append(string.Format(StringResources.a(87708583), Convert.ToDateTime(_nomina12[StringResources.a(87573745)]).ToString(StringResources.a(87612144)), Convert.ToDateTime(_nomina12[StringResources.a(87573718)]).ToString(StringResources.a(87612144)), Convert.ToDateTime(_nomina12[StringResources.a(87573704)]).ToString(StringResources.a(87612144)), 0, 0, StringResources.a(87708546)));
                            // The tenth block matches the parent row.
                            _stb.Append(string.Format(StringResources.a(87708475), StringResources.a(87708667), 0, 1, _nomina12[StringResources.a(87609832)], _nomina12[StringResources.a(87573933)], _nomina12[StringResources.a(87573892)]));
                            // ImportePagado replaces the receipt value that ends this block in the
                            // other sections.
                            _stb.Append(string.Format(StringResources.a(87708475), _nomina12[StringResources.a(87614250)], _nomina12[StringResources.a(87574002)], _nomina12[StringResources.a(87573970)], _nomina12[StringResources.a(87579190)], _nomina12[StringResources.a(87579182)], _ImportePagado));
                            _stb.Append(string.Format(StringResources.a(87708475), _ImporteGravado1, _ImporteExcento1, _HorasExtra, 0, _Dias, 0));
                            // Share values are those read from the parent perception before this
                            // loop.
                            _stb.Append(string.Format(StringResources.a(87708475), _nomina12[StringResources.a(87579351)], _nomina12[StringResources.a(87579339)], _ValorMercado, _PrecioAlOtorgarse, 0, 0));
                            // The fourteenth and fifteenth blocks are zero on overtime rows.
                            _stb.Append(string.Format(StringResources.a(87708475), 0, 0, 0, 0, 0, 0));
                            _stb.Append(string.Format(StringResources.a(87708475), 0, 0, 0, 0, 0, 0));
                            // The closing three-block is all zero for overtime.
                            _stb.AppendLine(string.Format(StringResources.a(87706603), 0, 0, 0));
                            // Closing resource for each overtime row.
                            _stb.AppendLine(StringResources.a(87708630));
                        }
                    }
                    #region Jubilacion
                    // Retirement data belongs to Percepciones, not to the current item. This row
                    // is therefore written only once, with the type, concept and key of the first
                    // perception in the loop.
                    if (Nomina12.Percepciones.JubilacionPensionRetiro != null && !_jubilacionEscrita)
                    {
                        // The flag is set on the first pass, so the retirement row lands right
                        // after the first perception's own row and its overtime rows.
                        _jubilacionEscrita = true;
                        // These totals start at 0 and are all overwritten from
                        // JubilacionPensionRetiro below.
                        decimal _TotalUnaExhibicion = 0;
                        decimal _TotalParcialidad = 0;
                        decimal _MontoDiario = 0;
                        decimal _IngresoAcumulable = 0;
                        decimal _IngresoNoAcumulable = 0;

                        // TipoPercepcion, Concepto and Clave of the current perception are
                        // defaulted on the caller's item, because the retirement row writes all
                        // three.
                        if (item.TipoPercepcion == null) item.TipoPercepcion = string.Empty;
                        if (item.Concepto == null) item.Concepto = string.Empty;
                        if (item.Clave == null) item.Clave = string.Empty;

                        if (Nomina12.Percepciones.JubilacionPensionRetiro != null)
                        {
                            // Read from the perceptions container, so the values are the same
                            // whichever perception leads to this row.
                            _TotalUnaExhibicion = Nomina12.Percepciones.JubilacionPensionRetiro.TotalUnaExhibicion;
                            _TotalParcialidad = Nomina12.Percepciones.JubilacionPensionRetiro.TotalParcialidad;
                            _MontoDiario = Nomina12.Percepciones.JubilacionPensionRetiro.MontoDiario;
                            _IngresoAcumulable = Nomina12.Percepciones.JubilacionPensionRetiro.IngresoAcumulable;
                            _IngresoNoAcumulable = Nomina12.Percepciones.JubilacionPensionRetiro.IngresoNoAcumulable;
                        }
                        // Same shared prefix and initials as every section.
                        _stb.AppendLine(string.Format(StringResources.a(87708440), _stbPagos.ToString(), LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales));
                        _stb.Append(string.Format(StringResources.a(87708504), _nomina12[StringResources.a(87572657)], _nomina12[StringResources.a(87572653)], _nomina12[StringResources.a(87572633)], _nomina12[StringResources.a(87572726)], _nomina12[StringResources.a(87572717)]));
                        _stb.Append(string.Format(StringResources.a(87708504), string.Empty, string.Empty, _nomina12[StringResources.a(87609817)], _nomina12[StringResources.a(87572782)], _nomina12[StringResources.a(87572743)]));
                        _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87572861)], _nomina12[StringResources.a(87572840)], _nomina12[StringResources.a(87604898)], _nomina12[StringResources.a(87572805)], _nomina12[StringResources.a(87572913)], _nomina12[StringResources.a(87572911)]));
                        // The type comes from the first perception, and the constant after it is
                        // one that only retirement rows carry.
                        _stb.Append(string.Format(StringResources.a(87661581), string.Empty, _nomina12[StringResources.a(87609684)], _nomina12[StringResources.a(87572982)], EscapeSqlLiteral(item.TipoPercepcion), StringResources.a(87590019), _nomina12[StringResources.a(87574055)]));
                        _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87574034)], _nomina12[StringResources.a(87574026)], _nomina12[StringResources.a(87574112)], _nomina12[StringResources.a(87609703)], _nomina12[StringResources.a(87574098)], _nomina12[StringResources.a(87574088)]));
                        _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87574207)], _nomina12[StringResources.a(87574161)], _nomina12[StringResources.a(87574152)], _nomina12[StringResources.a(87574244)], _nomina12[StringResources.a(87574227)], _nomina12[StringResources.a(87574211)]));
                        _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87574309)], _nomina12[StringResources.a(87574315)], _nomina12[StringResources.a(87574287)], _nomina12[StringResources.a(87574394)], _nomina12[StringResources.a(87574358)], _nomina12[StringResources.a(87574339)]));
                        _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87614266)], _nomina12[StringResources.a(87574460)], _nomina12[StringResources.a(87574441)], _nomina12[StringResources.a(87574425)], _nomina12[StringResources.a(87574414)], _nomina12[StringResources.a(87574500)]));
                        // Concepto and Clave of that first perception.
                        _stb.Append(string.Format(StringResources.a(87661581), EscapeSqlLiteral(item.Concepto), _nomina12[StringResources.a(87574468)], _nomina12[StringResources.a(87573559)], EscapeSqlLiteral(item.Clave), string.Empty, _nomina12[StringResources.a(87573507)].ToString()));
                        _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87573616)], _nomina12[StringResources.a(87573601)], _nomina12[StringResources.a(87573593)], _nomina12[StringResources.a(87573685)], string.Empty, Convert.ToDateTime(_nomina12[StringResources.a(87573636)]).ToString(StringResources.a(87612144))));
                        _stb.Append(string.Format(StringResources.a(87708583), Convert.ToDateTime(_nomina12[StringResources.a(87573745)]).ToString(StringResources.a(87612144)), Convert.ToDateTime(_nomina12[StringResources.a(87573718)]).ToString(StringResources.a(87612144)), Convert.ToDateTime(_nomina12[StringResources.a(87573704)]).ToString(StringResources.a(87612144)), 0, 0, StringResources.a(87708546)));
                        _stb.Append(string.Format(StringResources.a(87708475), StringResources.a(87708667), 0, 1, _nomina12[StringResources.a(87609832)], _nomina12[StringResources.a(87573933)], _nomina12[StringResources.a(87573892)]));
                        _stb.Append(string.Format(StringResources.a(87708475), _nomina12[StringResources.a(87614250)], _nomina12[StringResources.a(87574002)], _nomina12[StringResources.a(87573970)], _nomina12[StringResources.a(87579190)], _nomina12[StringResources.a(87579182)], _nomina12[StringResources.a(87579162)]));
                        // Twelfth block: two zeros, then receipt values. This differs from the
                        // perception row, which zeros the whole block apart from its two amounts.
                        _stb.Append(string.Format(StringResources.a(87708475), 0, 0, _nomina12[StringResources.a(87579210)], _nomina12[StringResources.a(87579302)], _nomina12[StringResources.a(87579289)], _nomina12[StringResources.a(87579377)]));
                        // TotalUnaExhibicion and TotalParcialidad fill the last two values of this
                        // block. MontoDiario and the two income amounts start the next block.
                        _stb.Append(string.Format(StringResources.a(87708475), _nomina12[StringResources.a(87579351)], _nomina12[StringResources.a(87579339)], 0, 0, _TotalUnaExhibicion, _TotalParcialidad));
                        // Fourteenth block: the daily amount and the two income amounts, then
                        // zeros.
                        _stb.Append(string.Format(StringResources.a(87708475), _MontoDiario, _IngresoAcumulable, _IngresoNoAcumulable, 0, 0, 0));
                        // The fifteenth block is zero on the retirement row.
                        _stb.Append(string.Format(StringResources.a(87708475), 0, 0, 0, 0, 0, 0));
                        // The closing three-block is zero.
                        _stb.AppendLine(string.Format(StringResources.a(87706603), 0, 0, 0));
                        // Closing resource for the retirement row.
                        _stb.AppendLine(StringResources.a(87708630));
                    }
                    #endregion
                    #region Retiro
                    // Like the retirement row, the severance row is written only once, with the
                    // first perception in the loop. Only TipoPercepcion comes from the item;
                    // concept and key are written empty.
                    if (Nomina12.Percepciones.SeparacionIndemnizacion != null && !_separacionEscrita)
                    {
                        // Set on the first perception, so when both rows apply, the severance row
                        // directly follows the retirement row.
                        _separacionEscrita = true;
                        // These values start at 0 and are all overwritten from
                        // SeparacionIndemnizacion below.
                        decimal _TotalPagado = 0;
                        int _NumAñosServicio = 0;
                        decimal _UltimoSueldoMensOrd = 0;
                        decimal _IngresoAcumulable = 0;
                        decimal _IngresoNoAcumulable = 0;

                        // Only TipoPercepcion is defaulted, since the severance row writes neither
                        // Concepto nor Clave.
                        if (item.TipoPercepcion == null) item.TipoPercepcion = string.Empty;

                        if (Nomina12.Percepciones.SeparacionIndemnizacion != null)
                        {
                            // Read from the container, not from the current item.
                            _TotalPagado = Nomina12.Percepciones.SeparacionIndemnizacion.TotalPagado;
                            _NumAñosServicio = Nomina12.Percepciones.SeparacionIndemnizacion.NumAñosServicio;
                            _UltimoSueldoMensOrd = Nomina12.Percepciones.SeparacionIndemnizacion.UltimoSueldoMensOrd;
                            _IngresoAcumulable = Nomina12.Percepciones.SeparacionIndemnizacion.IngresoAcumulable;
                            _IngresoNoAcumulable = Nomina12.Percepciones.SeparacionIndemnizacion.IngresoNoAcumulable;
                        }

                        // Same shared prefix and initials as every section.
                        _stb.AppendLine(string.Format(StringResources.a(87708440), _stbPagos.ToString(), LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales));
                        _stb.Append(string.Format(StringResources.a(87708504), _nomina12[StringResources.a(87572657)], _nomina12[StringResources.a(87572653)], _nomina12[StringResources.a(87572633)], _nomina12[StringResources.a(87572726)], _nomina12[StringResources.a(87572717)]));
                        _stb.Append(string.Format(StringResources.a(87708504), string.Empty, string.Empty, _nomina12[StringResources.a(87609817)], _nomina12[StringResources.a(87572782)], _nomina12[StringResources.a(87572743)]));
                        _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87572861)], _nomina12[StringResources.a(87572840)], _nomina12[StringResources.a(87604898)], _nomina12[StringResources.a(87572805)], _nomina12[StringResources.a(87572913)], _nomina12[StringResources.a(87572911)]));
                        // The constant after the type is one that only severance rows carry.
                        _stb.Append(string.Format(StringResources.a(87661581), string.Empty, _nomina12[StringResources.a(87609684)], _nomina12[StringResources.a(87572982)], EscapeSqlLiteral(item.TipoPercepcion), StringResources.a(87589963), _nomina12[StringResources.a(87574055)]));
                        _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87574034)], _nomina12[StringResources.a(87574026)], _nomina12[StringResources.a(87574112)], _nomina12[StringResources.a(87609703)], _nomina12[StringResources.a(87574098)], _nomina12[StringResources.a(87574088)]));
                        _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87574207)], _nomina12[StringResources.a(87574161)], _nomina12[StringResources.a(87574152)], _nomina12[StringResources.a(87574244)], _nomina12[StringResources.a(87574227)], _nomina12[StringResources.a(87574211)]));
                        _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87574309)], _nomina12[StringResources.a(87574315)], _nomina12[StringResources.a(87574287)], _nomina12[StringResources.a(87574394)], _nomina12[StringResources.a(87574358)], _nomina12[StringResources.a(87574339)]));
                        _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87614266)], _nomina12[StringResources.a(87574460)], _nomina12[StringResources.a(87574441)], _nomina12[StringResources.a(87574425)], _nomina12[StringResources.a(87574414)], _nomina12[StringResources.a(87574500)]));
                        _stb.Append(string.Format(StringResources.a(87661581), string.Empty, _nomina12[StringResources.a(87574468)], _nomina12[StringResources.a(87573559)], string.Empty, string.Empty, _nomina12[StringResources.a(87573507)].ToString()));
                        _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87573616)], _nomina12[StringResources.a(87573601)], _nomina12[StringResources.a(87573593)], _nomina12[StringResources.a(87573685)], string.Empty, Convert.ToDateTime(_nomina12[StringResources.a(87573636)]).ToString(StringResources.a(87612144))));
                        _stb.Append(string.Format(StringResources.a(87708583), Convert.ToDateTime(_nomina12[StringResources.a(87573745)]).ToString(StringResources.a(87612144)), Convert.ToDateTime(_nomina12[StringResources.a(87573718)]).ToString(StringResources.a(87612144)), Convert.ToDateTime(_nomina12[StringResources.a(87573704)]).ToString(StringResources.a(87612144)), 0, 0, StringResources.a(87708546)));
                        // The tenth block matches the other sections, with the receipt value in
                        // its fifth slot.
                        _stb.Append(string.Format(StringResources.a(87708475), StringResources.a(87708667), 0, 1, _nomina12[StringResources.a(87609832)], _nomina12[StringResources.a(87573933)], _nomina12[StringResources.a(87573892)]));
                        _stb.Append(string.Format(StringResources.a(87708475), _nomina12[StringResources.a(87614250)], _nomina12[StringResources.a(87574002)], _nomina12[StringResources.a(87573970)], _nomina12[StringResources.a(87579190)], _nomina12[StringResources.a(87579182)], _nomina12[StringResources.a(87579162)]));
                        // Severance writes 0 in the third value, where the other sections carry a
                        // receipt value.
                        _stb.Append(string.Format(StringResources.a(87708475), 0, 0, 0, _nomina12[StringResources.a(87579302)], _nomina12[StringResources.a(87579289)], _nomina12[StringResources.a(87579377)]));
                        // Thirteenth block: receipt values, then zeros, because severance has no
                        // share values or retirement totals.
                        _stb.Append(string.Format(StringResources.a(87708475), _nomina12[StringResources.a(87579351)], _nomina12[StringResources.a(87579339)], 0, 0, 0, 0));
                        // TotalPagado, NumAñosServicio and UltimoSueldoMensOrd end this block, and
                        // the two income amounts start the next. NumAñosServicio is an int and
                        // prints without decimals.
                        _stb.Append(string.Format(StringResources.a(87708475), 0, 0, 0, _TotalPagado, _NumAñosServicio, _UltimoSueldoMensOrd));
                        _stb.AppendLine(string.Format(StringResources.a(87708475), _IngresoAcumulable, _IngresoNoAcumulable, 0, 0, 0, 0));
                        // The closing three-block is zero for severance.
                        _stb.AppendLine(string.Format(StringResources.a(87706603), 0, 0, 0));
                        // Closing resource for the severance row.
                        _stb.AppendLine(StringResources.a(87708630));
                    }
                    #endregion
                }
            }
            #endregion
            #region Otros Pagos
            // Each other payment has optional parts. Without SubsidioAlEmpleo the caused subsidy
            // stays 0. Without CompensacionSaldosAFavor the year and both balances stay 0.
            if (Nomina12.OtrosPagos != null && Nomina12.OtrosPagos.Count > 0)
            {
                // One row per other payment, in list order, after all rows of the perception
                // section.
                foreach (var item in Nomina12.OtrosPagos)
                {
                    // Reset for each item, so values from one payment's optional parts never reach
                    // the next payment's row.
                    decimal _SubsidioCausado = 0;

                    decimal _RemanenteSalFav = 0;
                    decimal _SaldoAFavor = 0;
                    // The year is an int and prints as plain digits.
                    int _Año = 0;

                    // The three text fields are defaulted on the caller's item.
                    if (item.TipoOtroPago == null) item.TipoOtroPago = string.Empty;
                    if (item.Clave == null) item.Clave = string.Empty;
                    if (item.Concepto == null) item.Concepto = string.Empty;

                    // Importe goes into the fifteenth block.
                    var _Importe = item.Importe;

                    if (item.SubsidioAlEmpleo != null)
                    {
                        _SubsidioCausado = item.SubsidioAlEmpleo.SubsidioCausado;
                    }

                    if (item.CompensacionSaldosAFavor != null)
                    {
                        // The year and both balances come from the compensation part together.
                        _Año = item.CompensacionSaldosAFavor.Año;
                        _RemanenteSalFav = item.CompensacionSaldosAFavor.RemanenteSalFav;
                        _SaldoAFavor = item.CompensacionSaldosAFavor.SaldoAFavor;
                    }

                    // Same shared prefix and initials as every section.
                    _stb.AppendLine(string.Format(StringResources.a(87708440), _stbPagos.ToString(), LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales));
                    // The first five-block is the same as on deduction rows.
                    _stb.Append(string.Format(StringResources.a(87708504), _nomina12[StringResources.a(87572657)], _nomina12[StringResources.a(87572653)], _nomina12[StringResources.a(87572633)], _nomina12[StringResources.a(87572726)], _nomina12[StringResources.a(87572717)]));
                    // Only this section fills the first two values of the second five-block, with
                    // TipoOtroPago and Clave.
                    _stb.Append(string.Format(StringResources.a(87708504), EscapeSqlLiteral(item.TipoOtroPago), EscapeSqlLiteral(item.Clave), _nomina12[StringResources.a(87609817)], _nomina12[StringResources.a(87572782)], _nomina12[StringResources.a(87572743)]));
                    _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87572861)], _nomina12[StringResources.a(87572840)], _nomina12[StringResources.a(87604898)], _nomina12[StringResources.a(87572805)], _nomina12[StringResources.a(87572913)], _nomina12[StringResources.a(87572911)]));
                    // Other payment rows have no item type, so the fourth value is empty, and the
                    // constant after it is one that only these rows carry.
                    _stb.Append(string.Format(StringResources.a(87661581), string.Empty, _nomina12[StringResources.a(87609684)], _nomina12[StringResources.a(87572982)], string.Empty, StringResources.a(87707650), _nomina12[StringResources.a(87574055)]));
                    _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87574034)], _nomina12[StringResources.a(87574026)], _nomina12[StringResources.a(87574112)], _nomina12[StringResources.a(87609703)], _nomina12[StringResources.a(87574098)], _nomina12[StringResources.a(87574088)]));
                    _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87574207)], _nomina12[StringResources.a(87574161)], _nomina12[StringResources.a(87574152)], _nomina12[StringResources.a(87574244)], _nomina12[StringResources.a(87574227)], _nomina12[StringResources.a(87574211)]));
                    _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87574309)], _nomina12[StringResources.a(87574315)], _nomina12[StringResources.a(87574287)], _nomina12[StringResources.a(87574394)], _nomina12[StringResources.a(87574358)], _nomina12[StringResources.a(87574339)]));
                    _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87614266)], _nomina12[StringResources.a(87574460)], _nomina12[StringResources.a(87574441)], _nomina12[StringResources.a(87574425)], _nomina12[StringResources.a(87574414)], _nomina12[StringResources.a(87574500)]));
                    // There is no concept or key in the seventh block here; the concept goes in
                    // the eighth block instead.
                    _stb.Append(string.Format(StringResources.a(87661581), string.Empty, _nomina12[StringResources.a(87574468)], _nomina12[StringResources.a(87573559)], string.Empty, string.Empty, _nomina12[StringResources.a(87573507)].ToString()));
                    // Concept text of the other payment goes in the fifth value of this block,
                    // which the other sections leave empty or 0.
                    _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87573616)], _nomina12[StringResources.a(87573601)], _nomina12[StringResources.a(87573593)], _nomina12[StringResources.a(87573685)], EscapeSqlLiteral(item.Concepto), Convert.ToDateTime(_nomina12[StringResources.a(87573636)]).ToString(StringResources.a(87612144))));
                    // The date block is the same as in every section.
                    _stb.Append(string.Format(StringResources.a(87708583), Convert.ToDateTime(_nomina12[StringResources.a(87573745)]).ToString(StringResources.a(87612144)), Convert.ToDateTime(_nomina12[StringResources.a(87573718)]).ToString(StringResources.a(87612144)), Convert.ToDateTime(_nomina12[StringResources.a(87573704)]).ToString(StringResources.a(87612144)), 0, 0, StringResources.a(87708546)));
                    // The tenth block carries the receipt value in its fifth slot.
                    _stb.Append(string.Format(StringResources.a(87708475), StringResources.a(87708667), 0, 1, _nomina12[StringResources.a(87609832)], _nomina12[StringResources.a(87573933)], _nomina12[StringResources.a(87573892)]));
                    _stb.Append(string.Format(StringResources.a(87708475), _nomina12[StringResources.a(87614250)], _nomina12[StringResources.a(87574002)], _nomina12[StringResources.a(87573970)], _nomina12[StringResources.a(87579190)], _nomina12[StringResources.a(87579182)], _nomina12[StringResources.a(87579162)]));
                    // Twelfth block: two zeros, then receipt values.
                    _stb.Append(string.Format(StringResources.a(87708475), 0, 0, _nomina12[StringResources.a(87579210)], _nomina12[StringResources.a(87579302)], _nomina12[StringResources.a(87579289)], _nomina12[StringResources.a(87579377)]));
                    // Thirteenth block: receipt values, then zeros.
                    _stb.Append(string.Format(StringResources.a(87708475), _nomina12[StringResources.a(87579351)], _nomina12[StringResources.a(87579339)], 0, 0, 0, 0));
                    // The fourteenth block is zero.
                    _stb.Append(string.Format(StringResources.a(87708475), 0, 0, 0, 0, 0, 0));
                    // Importe, the caused subsidy and the year share this block; the two balances
                    // go into the closing three-block.
                    _stb.Append(string.Format(StringResources.a(87708475), 0, 0, _Importe, _SubsidioCausado, 0, _Año));
                    // Example: RemanenteSalFav 150.50 and SaldoAFavor 300 give 150.50, 300, 0 as
                    // the closing values. Without a compensation part they are 0, 0, 0.
                    _stb.AppendLine(string.Format(StringResources.a(87706603), _RemanenteSalFav, _SaldoAFavor, 0));
                    // Closing resource for each other payment row.
                    _stb.AppendLine(StringResources.a(87708630));
                }
            }
            #endregion
            #region Incapacidades
            // One row per disability. TipoIncapacidad, DiasIncapacidad and ImporteMonetario take
            // the places of receipt values used by the other sections. ImporteMonetario is the
            // last value of the insert.
            if (Nomina12.Incapacidades != null && Nomina12.Incapacidades.Count > 0)
            {
                // One row per disability, in list order, after the other payment rows.
                foreach (var item in Nomina12.Incapacidades)
                {
                    // TipoIncapacidad is defaulted on the caller's item, and it is the only text
                    // field written from the disability.
                    if (item.TipoIncapacidad == null) item.TipoIncapacidad = string.Empty;

                    // Days and amount are held for the twelfth block and the closing three-block.
                    var _DiasIncapacidad = item.DiasIncapacidad;
                    var _ImporteMonetario = item.ImporteMonetario;

                    // Same shared prefix and initials as every section.
                    _stb.AppendLine(string.Format(StringResources.a(87708440), _stbPagos.ToString(), LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales));
                    _stb.Append(string.Format(StringResources.a(87708504), _nomina12[StringResources.a(87572657)], _nomina12[StringResources.a(87572653)], _nomina12[StringResources.a(87572633)], _nomina12[StringResources.a(87572726)], _nomina12[StringResources.a(87572717)]));
                    _stb.Append(string.Format(StringResources.a(87708504), string.Empty, string.Empty, _nomina12[StringResources.a(87609817)], _nomina12[StringResources.a(87572782)], _nomina12[StringResources.a(87572743)]));
                    _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87572861)], _nomina12[StringResources.a(87572840)], _nomina12[StringResources.a(87604898)], _nomina12[StringResources.a(87572805)], _nomina12[StringResources.a(87572913)], _nomina12[StringResources.a(87572911)]));
                    // Disabilities have no item type here, and the constant after the empty value
                    // is one that only disability rows carry.
                    _stb.Append(string.Format(StringResources.a(87661581), string.Empty, _nomina12[StringResources.a(87609684)], _nomina12[StringResources.a(87572982)], string.Empty, StringResources.a(87591768), _nomina12[StringResources.a(87574055)]));
                    _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87574034)], _nomina12[StringResources.a(87574026)], _nomina12[StringResources.a(87574112)], _nomina12[StringResources.a(87609703)], _nomina12[StringResources.a(87574098)], _nomina12[StringResources.a(87574088)]));
                    _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87574207)], _nomina12[StringResources.a(87574161)], _nomina12[StringResources.a(87574152)], _nomina12[StringResources.a(87574244)], _nomina12[StringResources.a(87574227)], _nomina12[StringResources.a(87574211)]));
                    _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87574309)], _nomina12[StringResources.a(87574315)], _nomina12[StringResources.a(87574287)], _nomina12[StringResources.a(87574394)], _nomina12[StringResources.a(87574358)], _nomina12[StringResources.a(87574339)]));
                    _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87614266)], _nomina12[StringResources.a(87574460)], _nomina12[StringResources.a(87574441)], _nomina12[StringResources.a(87574425)], _nomina12[StringResources.a(87574414)], _nomina12[StringResources.a(87574500)]));
                    // The seventh block keeps its concept and key slots empty.
                    _stb.Append(string.Format(StringResources.a(87661581), string.Empty, _nomina12[StringResources.a(87574468)], _nomina12[StringResources.a(87573559)], string.Empty, string.Empty, _nomina12[StringResources.a(87573507)].ToString()));
                    // Disabilities write 0 in the fifth value where the other sections write an
                    // empty string.
                    _stb.Append(string.Format(StringResources.a(87661581), _nomina12[StringResources.a(87573616)], _nomina12[StringResources.a(87573601)], _nomina12[StringResources.a(87573593)], _nomina12[StringResources.a(87573685)], 0, Convert.ToDateTime(_nomina12[StringResources.a(87573636)]).ToString(StringResources.a(87612144))));
                    _stb.Append(string.Format(StringResources.a(87708583), Convert.ToDateTime(_nomina12[StringResources.a(87573745)]).ToString(StringResources.a(87612144)), Convert.ToDateTime(_nomina12[StringResources.a(87573718)]).ToString(StringResources.a(87612144)), Convert.ToDateTime(_nomina12[StringResources.a(87573704)]).ToString(StringResources.a(87612144)), 0, 0, StringResources.a(87708546)));
                    // TipoIncapacidad is escaped at this point because it comes from the entity,
                    // while the receipt row values were already escaped before the sections ran.
                    _stb.Append(string.Format(StringResources.a(87708475), StringResources.a(87708667), 0, 1, _nomina12[StringResources.a(87609832)], EscapeSqlLiteral(item.TipoIncapacidad), _nomina12[StringResources.a(87573892)]));
                    // Eleventh block: receipt values under matching keys.
                    _stb.Append(string.Format(StringResources.a(87708475), _nomina12[StringResources.a(87614250)], _nomina12[StringResources.a(87574002)], _nomina12[StringResources.a(87573970)], _nomina12[StringResources.a(87579190)], _nomina12[StringResources.a(87579182)], _nomina12[StringResources.a(87579162)]));
                    // DiasIncapacidad replaces the receipt value that the other sections carry in
                    // the fourth value of this block.
                    _stb.Append(string.Format(StringResources.a(87708475), 0, 0, _nomina12[StringResources.a(87579210)], _DiasIncapacidad, _nomina12[StringResources.a(87579289)], _nomina12[StringResources.a(87579377)]));
                    // Thirteenth block: receipt values, then zeros.
                    _stb.Append(string.Format(StringResources.a(87708475), _nomina12[StringResources.a(87579351)], _nomina12[StringResources.a(87579339)], 0, 0, 0, 0));
                    // The fourteenth and fifteenth blocks are zero.
                    _stb.Append(string.Format(StringResources.a(87708475), 0, 0, 0, 0, 0, 0));
                    _stb.Append(string.Format(StringResources.a(87708475), 0, 0, 0, 0, 0, 0));
                    // Example: a disability of 3 days with ImporteMonetario 900.00 writes 3 in the
                    // twelfth block and 0, 0, 900.00 here.
                    _stb.AppendLine(string.Format(StringResources.a(87706603), 0, 0, _ImporteMonetario));
                    // Closing resource for each disability row.
                    _stb.AppendLine(StringResources.a(87708630));
                }
            }
            #endregion
            #endregion
            #region ebook9100
            // Book lookups query the database while the script is being built, through the
            // inherited ConnectionString, so it must be set before the call. They run even when no
            // detail row was written.
            CLS_MAESTRA dalMAESTRA = new CLS_MAESTRA { ConnectionString = ConnectionString };
            dalMAESTRA.GetHeaderTableName("n.Description_xlim");
            // The book id is looked up from the header table name returned here. It is written
            // into the script without quotes, as a number.
            string comprobanteNominaHeaderTableName = dalMAESTRA.GetHeaderTableName("l1.Description_xlim");
            // The id comes from the table-name lookup just above, so both values in the link row
            // refer to the same header table.
            int bookIdNomina = dalMAESTRA.GetBookIdbyTableName(comprobanteNominaHeaderTableName);
            // Added last, after all detail rows, so the link follows the rows it refers to within
            // the same script. ClaveNomina and uuid go through EscapeSqlLiteral; the two table
            // names are written as given. All six timestamp columns take the server time when the
            // statement runs, not when the script is built.
            _stb.AppendLine(string.Format("INSERT INTO eXtensionCFDI_ebook9100 (CFDTBname, CFDCOMPtbname, CFDBookID,REF,UUID,UserID,ETADTR,ETAUTR,FiscalStampETADTR,FiscalStampETAUTR,ZonedEventFiscalStampETADTR,ZonedEventFiscalStampETAUTR) VALUES ('{0}','{1}',{2},'{3}','{4}',10000000, CURRENT_TIMESTAMP(), CURRENT_TIMESTAMP(), CURRENT_TIMESTAMP(), CURRENT_TIMESTAMP(), CURRENT_TIMESTAMP(), CURRENT_TIMESTAMP());", gReciboSATTablename, comprobanteNominaHeaderTableName, bookIdNomina, EscapeSqlLiteral(MaestraInfo.ClaveNomina), EscapeSqlLiteral(MaestraInfo.uuid)));
            #endregion
            // The script is only returned. Running and committing it is up to the caller.
            return _stb.ToString();
        }

        /// <summary>
        /// Escapes text for use inside a single-quoted SQL literal. Backslashes are doubled before
        /// quotes so that an input backslash cannot pair with the quote after it. For example, a\'b
        /// becomes a\\''b, which reads back as a\'b. Null stays null, and string.Format renders a
        /// null argument as empty text.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            // Empty input comes back empty, since neither Replace finds anything to change.
            if (value == null) return null;
            // Replace returns new strings, so the caller's value is left as it was. Example: it's
            // becomes it''s.
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
