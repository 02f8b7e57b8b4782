/*
 * Builds one block of text from a Nomina11 entity and returns it; nothing is run against a
 * database with the finished text. It loads a single row of values through
 * CLS_ReciboSAT_DAL.FillRecibo11SAT, writes two leading lines, and builds a column-name prefix
 * once in sbITED. It then appends one record per entry in four fixed sections: deductions,
 * perceptions, HorasExtra and Incapacidad. Each record opens with the shared prefix and fills its
 * positions mostly from that same row, with the entry's own fields in a few chosen slots. A
 * closing line, built from a looked-up header table name and its book id, goes on the end.
 */
using LORVAVEX.MINETRA.Satelites.Guardata.Core.DataLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2;
using System;
using System.Data;
using System.Linq;
using System.Text;
using Ionic.Zip;
using CFDLib.Entities;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.PROCNASA;
using LORVAVEX.PROCNASA.GLOBAL;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer
{
    public partial class CLS_gMaestraSAT_DAL : CLS_gMaestraDAL
    {
        /// <summary>
        /// Returns the whole text built in sbCPNA. MaestraInfo.uuid selects the row that is loaded,
        /// and MaestraInfo.ClaveNomina goes into the closing line. ComprobanteHeaderTableName and
        /// gReciboSATTablename are formatted into the prefix, and gReciboSATTablename also goes
        /// into the leading and closing lines. ComprobanteNomina is only passed on to
        /// FillRecibo11SAT. Nomina11 has a null default, but all four sections read its members
        /// without a null check, so callers have to supply it.
        /// </summary>
        public string BuildNomina11String(CLS_gMaestraInfo MaestraInfo, string ComprobanteHeaderTableName, NominaEntity Nomina11 = null, string gReciboSATTablename = "", Comprobante ComprobanteNomina = null)
        {
            // The single row whose columns supply most values of every record in all four
            // sections.
            DataRow drow;

            CLS_ReciboSAT_DAL reciboSatDal = new CLS_ReciboSAT_DAL();
            // Only the first row of the returned table is used, so the table needs at least one
            // row; with an empty table, Rows[0] throws IndexOutOfRangeException before any text is
            // built.
            drow = reciboSatDal.FillRecibo11SAT(Nomina11, ComprobanteNomina, MaestraInfo.uuid).Rows[0];

            // sbCPNA collects the complete output in order: leading lines, records, closing line.
            StringBuilder sbCPNA = new StringBuilder();
            // sbITED holds the column-name prefix. It is completed once, before the loops, and
            // copied whole into the start of every record.
            StringBuilder sbITED = new StringBuilder();

            // A fixed leading line written once, ahead of every record.
            sbCPNA.AppendLine(StringResources.a(87711229));
            // Formats the table name together with one column key. That key is passed both as a
            // plain argument and as the lookup into drow, so its name and its value appear side by
            // side.
            sbCPNA.AppendLine(string.Format(StringResources.a(87711169), gReciboSATTablename, StringResources.a(87572861), drow[StringResources.a(87572861)]));


            // The prefix starts with three formatted lines: a fixed resource value, then
            // ComprobanteHeaderTableName, then gReciboSATTablename.
            sbITED.AppendLine(string.Format(StringResources.a(87708205), StringResources.a(87589757)));
            sbITED.AppendLine(string.Format(StringResources.a(87708325), ComprobanteHeaderTableName));
            sbITED.AppendLine(string.Format(StringResources.a(87705017), gReciboSATTablename));

            // Column names follow in groups: two groups of five, fifteen groups of six, then a
            // final group of three, for 103 names in all. Each record later emits 103 values, in
            // the same order, through matching group sizes. Values pair with names only by
            // position, so adding, removing or moving a column means changing this prefix and all
            // four record sections together.
            sbITED.Append(string.Format(StringResources.a(87708358), StringResources.a(87572657), StringResources.a(87572653), StringResources.a(87572633), StringResources.a(87572726), StringResources.a(87572717)));
            // The first two names of this group are paired, in every record, with empty strings
            // rather than drow values.
            sbITED.Append(string.Format(StringResources.a(87708358), StringResources.a(87572699), StringResources.a(87572785), StringResources.a(87609817), StringResources.a(87572782), StringResources.a(87572743)));
            // Each call with this template adds six names. The same keys reappear below as drow
            // lookups in the same order.
            sbITED.Append(string.Format(StringResources.a(87708475),
                StringResources.a(87572861), StringResources.a(87572840), StringResources.a(87604898), StringResources.a(87572805), StringResources.a(87572913), StringResources.a(87572911)));
            sbITED.Append(string.Format(StringResources.a(87708475),
                StringResources.a(87572891), StringResources.a(87609684), StringResources.a(87572982), StringResources.a(87572973), StringResources.a(87572943), StringResources.a(87574055)));
            sbITED.Append(string.Format(StringResources.a(87708475),
                StringResources.a(87574034), StringResources.a(87574026), StringResources.a(87574112), StringResources.a(87609703), StringResources.a(87574098), StringResources.a(87574088)));
            sbITED.Append(string.Format(StringResources.a(87708475),
                StringResources.a(87574207), StringResources.a(87574161), StringResources.a(87574152), StringResources.a(87574244), StringResources.a(87574227), StringResources.a(87574211)));
            sbITED.Append(string.Format(StringResources.a(87708475),
                StringResources.a(87574309), StringResources.a(87574315), StringResources.a(87574287), StringResources.a(87574394), StringResources.a(87574358), StringResources.a(87574339)));
            sbITED.Append(string.Format(StringResources.a(87708475),
                StringResources.a(87614266), StringResources.a(87574460), StringResources.a(87574441), StringResources.a(87574425), StringResources.a(87574414), StringResources.a(87574500)));
            sbITED.Append(string.Format(StringResources.a(87708475),
                StringResources.a(87574506), StringResources.a(87574468), StringResources.a(87573559), StringResources.a(87573549), StringResources.a(87573522), StringResources.a(87573507)));
            sbITED.Append(string.Format(StringResources.a(87708475),
                StringResources.a(87573616), StringResources.a(87573601), StringResources.a(87573593), StringResources.a(87573685), StringResources.a(87573666), StringResources.a(87573636)));
            sbITED.Append(string.Format(StringResources.a(87708475),
                StringResources.a(87573745), StringResources.a(87573718), StringResources.a(87573704), StringResources.a(87573792), StringResources.a(87573790), StringResources.a(87573770)));
            sbITED.Append(string.Format(StringResources.a(87708475),
                StringResources.a(87573871), StringResources.a(87573828), StringResources.a(87573936), StringResources.a(87609832), StringResources.a(87573933), StringResources.a(87573892)));
            sbITED.Append(string.Format(StringResources.a(87708475),
                StringResources.a(87614250), StringResources.a(87574002), StringResources.a(87573970), StringResources.a(87579190), StringResources.a(87579182), StringResources.a(87579162)));
            sbITED.Append(string.Format(StringResources.a(87708475),
                StringResources.a(87579237), StringResources.a(87579229), StringResources.a(87579210), StringResources.a(87579302), StringResources.a(87579289), StringResources.a(87579377)));
            sbITED.Append(string.Format(StringResources.a(87708475),
                StringResources.a(87579351), StringResources.a(87579339), StringResources.a(87579438), StringResources.a(87579394), StringResources.a(87579501), StringResources.a(87579461)));
            sbITED.Append(string.Format(StringResources.a(87708475),
                StringResources.a(87579576), StringResources.a(87579536), StringResources.a(87579638), StringResources.a(87579606), StringResources.a(87579598), StringResources.a(87578669)));
            sbITED.Append(string.Format(StringResources.a(87708475),
                StringResources.a(87578637), StringResources.a(87578723), StringResources.a(87578691), StringResources.a(87578810), StringResources.a(87578757), StringResources.a(87578852)));
            // The final group of three closes the prefix. Every record ends with three values in
            // this same shape.
            sbITED.Append(string.Format(StringResources.a(87706603),
                StringResources.a(87578846), StringResources.a(87578917), StringResources.a(87578911)));

            // The deduction section runs only when DeduccionesEntity is non-null and holds at
            // least one entry; each entry adds exactly one record.
            if (Nomina11.DeduccionesEntity != null)
                if (Nomina11.DeduccionesEntity.DeduccionEntity.Count > 0)
                    foreach (var ded in Nomina11.DeduccionesEntity.DeduccionEntity)
                    {
                        // Deduccion points to the same entry as ded. Its string fields get empty
                        // defaults below so the later formatting and Replace calls never see null.
                        var Deduccion = ded;
                        if (Deduccion.TipoDeduccion == null)
                            Deduccion.TipoDeduccion = string.Empty;

                        // Concepto and Clave must not be null, because the code calls Replace on
                        // them when writing the record; a null there would throw
                        // NullReferenceException.
                        if (Deduccion.Concepto == null)
                            Deduccion.Concepto = string.Empty;
                        if (Deduccion.Clave == null)
                            Deduccion.Clave = string.Empty;
                        // The two amounts are held as object and placed straight into the format
                        // call, so each prints as its own ToString would render it.
                        object ImporteGravado = Deduccion.ImporteGravado;
                        object ImporteExento = Deduccion.ImporteExento;

                        // Opens the record with the complete prefix text and the Iniciales of
                        // gUsuario. The StringBuilder is formatted through its ToString, so each
                        // record carries a full copy of the prefix.
                        sbCPNA.AppendLine(string.Format(StringResources.a(87708440), sbITED, gUsuario.Iniciales));
                        // Positions 1 to 5 come from drow under the same five keys the prefix
                        // listed first.
                        sbCPNA.Append(string.Format(StringResources.a(87708504), drow[StringResources.a(87572657)], drow[StringResources.a(87572653)], drow[StringResources.a(87572633)], drow[StringResources.a(87572726)], drow[StringResources.a(87572717)]));
                        // Positions 6 and 7 are always empty; the next three come from drow.
                        sbCPNA.Append(string.Format(StringResources.a(87708504), string.Empty, string.Empty, drow[StringResources.a(87609817)], drow[StringResources.a(87572782)], drow[StringResources.a(87572743)]));
                        sbCPNA.Append(string.Format(StringResources.a(87661581), drow[StringResources.a(87572861)], drow[StringResources.a(87572840)], drow[StringResources.a(87604898)], drow[StringResources.a(87572805)], drow[StringResources.a(87572913)], drow[StringResources.a(87572911)]));
                        // The fourth slot of this group takes the entry's TipoDeduccion and the
                        // fifth takes a fixed resource value. That fifth value is different in
                        // each of the four sections; every other slot of this group comes from
                        // drow.
                        sbCPNA.Append(string.Format(StringResources.a(87661581), string.Empty, drow[StringResources.a(87609684)], drow[StringResources.a(87572982)], Deduccion.TipoDeduccion, StringResources.a(87606651), drow[StringResources.a(87574055)]));
                        sbCPNA.Append(string.Format(StringResources.a(87661581), drow[StringResources.a(87574034)], drow[StringResources.a(87574026)], drow[StringResources.a(87574112)], drow[StringResources.a(87609703)], drow[StringResources.a(87574098)], drow[StringResources.a(87574088)]));
                        sbCPNA.Append(string.Format(StringResources.a(87661581), drow[StringResources.a(87574207)], drow[StringResources.a(87574161)], drow[StringResources.a(87574152)], drow[StringResources.a(87574244)], drow[StringResources.a(87574227)], drow[StringResources.a(87574211)]));
                        sbCPNA.Append(string.Format(StringResources.a(87661581), drow[StringResources.a(87574309)], drow[StringResources.a(87574315)], drow[StringResources.a(87574287)], drow[StringResources.a(87574394)], drow[StringResources.a(87574358)], drow[StringResources.a(87574339)]));
                        sbCPNA.Append(string.Format(StringResources.a(87661581), drow[StringResources.a(87614266)], drow[StringResources.a(87574460)], drow[StringResources.a(87574441)], drow[StringResources.a(87574425)], drow[StringResources.a(87574414)], drow[StringResources.a(87574500)]));
                        // Concepto and Clave go in with each single quote doubled, so a value such
                        // as O'Neil becomes O''Neil. The fifth slot is left empty.
                        sbCPNA.Append(string.Format(StringResources.a(87661581), Deduccion.Concepto.Replace("'", "''"), drow[StringResources.a(87574468)], drow[StringResources.a(87573559)], Deduccion.Clave.Replace("'", "''"), string.Empty, drow[StringResources.a(87573507)]));
                        // The last slot is a date from drow, run through Convert.ToDateTime and
                        // formatted with a resource format string. A DBNull or non-date value in
                        // that column makes Convert throw InvalidCastException or FormatException.
                        sbCPNA.Append(string.Format(StringResources.a(87661581), drow[StringResources.a(87573616)], drow[StringResources.a(87573601)], drow[StringResources.a(87573593)], drow[StringResources.a(87573685)], string.Empty,
                            Convert.ToDateTime(drow[StringResources.a(87573636)]).ToString(StringResources.a(87612144))));
                        // Three more drow dates, rendered with the same format string, followed by
                        // two zeros and a fixed resource value.
                        sbCPNA.Append(string.Format(StringResources.a(87708583), Convert.ToDateTime(drow[StringResources.a(87573745)]).ToString(StringResources.a(87612144)), Convert.ToDateTime(drow[StringResources.a(87573718)]).ToString(StringResources.a(87612144)),
                            Convert.ToDateTime(drow[StringResources.a(87573704)]).ToString(StringResources.a(87612144)), 0, 0, StringResources.a(87708546)));
                        // A fixed resource value, then the constants 0 and 1, then three drow
                        // values. All four sections use this shape, except that the incapacity
                        // section swaps in its own type for one of the values.
                        sbCPNA.Append(string.Format(StringResources.a(87708475), StringResources.a(87708667), 0, 1, drow[StringResources.a(87609832)], drow[StringResources.a(87573933)],
                            drow[StringResources.a(87573892)]));
                        sbCPNA.Append(string.Format(StringResources.a(87708475), drow[StringResources.a(87614250)], drow[StringResources.a(87574002)], drow[StringResources.a(87573970)], drow[StringResources.a(87579190)],
                            drow[StringResources.a(87579182)], drow[StringResources.a(87579162)]));
                        // The entry's ImporteGravado and ImporteExento fill the first two slots
                        // here; the remaining four come from drow.
                        sbCPNA.Append(string.Format(StringResources.a(87708475), ImporteGravado, ImporteExento, drow[StringResources.a(87579210)], drow[StringResources.a(87579302)], drow[StringResources.a(87579289)],
                            drow[StringResources.a(87579377)]));
                        // After two drow values, every remaining position of a deduction record is
                        // written as zero, 19 zeros in total across this and the next three calls.
                        sbCPNA.Append(string.Format(StringResources.a(87708475), drow[StringResources.a(87579351)], drow[StringResources.a(87579339)], 0, 0, 0, 0));
                        sbCPNA.Append(string.Format(StringResources.a(87708475), 0, 0, 0, 0, 0, 0));
                        sbCPNA.Append(string.Format(StringResources.a(87708475), 0, 0, 0, 0, 0, 0));
                        sbCPNA.Append(string.Format(StringResources.a(87706603), 0, 0, 0));

                        // A fixed closing resource text ends the record, on its own line.
                        sbCPNA.AppendLine(StringResources.a(87708630));
                    }

            // The perception section has the same guard shape, over the list property
            // PersepcionEntity.
            if (Nomina11.PercepcionesEntity != null)
                if (Nomina11.PercepcionesEntity.PersepcionEntity.Count > 0)
                {
                    foreach (var per in Nomina11.PercepcionesEntity.PersepcionEntity)
                    {
                        // per is the foreach variable. Assigning its properties only compiles for
                        // a reference type, so these empty-string defaults stay on the entries
                        // inside Nomina11 after the method returns.
                        if (per.TipoPercepcion == null)
                            per.TipoPercepcion = string.Empty;
                        if (per.Concepto == null)
                            per.Concepto = string.Empty;
                        if (per.Clave == null)
                            per.Clave = string.Empty;

                        // Same record opening and first ten positions as a deduction record.
                        sbCPNA.AppendLine(string.Format(StringResources.a(87708440), sbITED, gUsuario.Iniciales));
                        sbCPNA.Append(string.Format(StringResources.a(87708504), drow[StringResources.a(87572657)], drow[StringResources.a(87572653)], drow[StringResources.a(87572633)], drow[StringResources.a(87572726)], drow[StringResources.a(87572717)]));
                        sbCPNA.Append(string.Format(StringResources.a(87708504), string.Empty, string.Empty, drow[StringResources.a(87609817)], drow[StringResources.a(87572782)], drow[StringResources.a(87572743)]));
                        sbCPNA.Append(string.Format(StringResources.a(87661581), drow[StringResources.a(87572861)], drow[StringResources.a(87572840)], drow[StringResources.a(87604898)], drow[StringResources.a(87572805)], drow[StringResources.a(87572913)], drow[StringResources.a(87572911)]));
                        // TipoPercepcion takes the fourth slot, next to this section's own fixed
                        // resource value.
                        sbCPNA.Append(string.Format(StringResources.a(87661581), string.Empty, drow[StringResources.a(87609684)], drow[StringResources.a(87572982)], per.TipoPercepcion, StringResources.a(87591760), drow[StringResources.a(87574055)]));
                        sbCPNA.Append(string.Format(StringResources.a(87661581), drow[StringResources.a(87574034)], drow[StringResources.a(87574026)], drow[StringResources.a(87574112)], drow[StringResources.a(87609703)], drow[StringResources.a(87574098)], drow[StringResources.a(87574088)]));
                        sbCPNA.Append(string.Format(StringResources.a(87661581), drow[StringResources.a(87574207)], drow[StringResources.a(87574161)], drow[StringResources.a(87574152)], drow[StringResources.a(87574244)], drow[StringResources.a(87574227)], drow[StringResources.a(87574211)]));
                        sbCPNA.Append(string.Format(StringResources.a(87661581), drow[StringResources.a(87574309)], drow[StringResources.a(87574315)], drow[StringResources.a(87574287)], drow[StringResources.a(87574394)], drow[StringResources.a(87574358)], drow[StringResources.a(87574339)]));
                        sbCPNA.Append(string.Format(StringResources.a(87661581), drow[StringResources.a(87614266)], drow[StringResources.a(87574460)], drow[StringResources.a(87574441)], drow[StringResources.a(87574425)], drow[StringResources.a(87574414)], drow[StringResources.a(87574500)]));
                        // The last value is converted with ToString before formatting.
                        // string.Format would call ToString on it anyway, so the result matches
                        // the deduction section, which passes the raw object.
                        sbCPNA.Append(string.Format(StringResources.a(87661581), per.Concepto.Replace("'", "''"), drow[StringResources.a(87574468)], drow[StringResources.a(87573559)], per.Clave.Replace("'", "''"), string.Empty, drow[StringResources.a(87573507)].ToString()));
                        sbCPNA.Append(string.Format(StringResources.a(87661581),
                            drow[StringResources.a(87573616)], drow[StringResources.a(87573601)], drow[StringResources.a(87573593)],
                            drow[StringResources.a(87573685)], string.Empty, Convert.ToDateTime(drow[StringResources.a(87573636)]).ToString(StringResources.a(87612144))));
                        sbCPNA.Append(string.Format(StringResources.a(87708583), Convert.ToDateTime(drow[StringResources.a(87573745)]).ToString(StringResources.a(87612144)), Convert.ToDateTime(drow[StringResources.a(87573718)]).ToString(StringResources.a(87612144)),
                            Convert.ToDateTime(drow[StringResources.a(87573704)]).ToString(StringResources.a(87612144)), 0, 0, StringResources.a(87708546)));
                        sbCPNA.Append(string.Format(StringResources.a(87708475), StringResources.a(87708667), 0, 1, drow[StringResources.a(87609832)], drow[StringResources.a(87573933)],
                            drow[StringResources.a(87573892)]));
                        sbCPNA.Append(string.Format(StringResources.a(87708475), drow[StringResources.a(87614250)], drow[StringResources.a(87574002)], drow[StringResources.a(87573970)],
                            drow[StringResources.a(87579190)], drow[StringResources.a(87579182)], drow[StringResources.a(87579162)]));
                        // The perception amounts fill the first two slots. Unlike deductions, the
                        // four slots after them are zero instead of drow values.
                        sbCPNA.Append(string.Format(StringResources.a(87708475), per.ImporteGravado, per.ImporteExento, 0, 0, 0, 0));
                        // From here to the end of the record, a perception record matches a
                        // deduction record.
                        sbCPNA.Append(string.Format(StringResources.a(87708475), drow[StringResources.a(87579351)], drow[StringResources.a(87579339)], 0, 0, 0, 0));
                        sbCPNA.Append(string.Format(StringResources.a(87708475), 0, 0, 0, 0, 0, 0));
                        sbCPNA.Append(string.Format(StringResources.a(87708475), 0, 0, 0, 0, 0, 0));
                        sbCPNA.Append(string.Format(StringResources.a(87706603), 0, 0, 0));

                        sbCPNA.AppendLine(StringResources.a(87708630));
                    }
                }

            // For HorasExtra, HorasExtraEntity is itself the collection, guarded for null and
            // emptiness before looping.
            if (Nomina11.HorasExtraEntity != null)
                if (Nomina11.HorasExtraEntity.Count > 0)

                {
                    foreach (var horEx in Nomina11.HorasExtraEntity)
                    {
                        // Only TipoHoras gets an empty default, because it is the only string
                        // field of the entry written into the record.
                        if (horEx.TipoHoras == null)
                            horEx.TipoHoras = string.Empty;

                        // The hours, days and paid amount are boxed so they can be placed into the
                        // format arguments unchanged.
                        object HorasExtra = horEx.HorasExtra;
                        object Dias = horEx.Dias;
                        object ImportePagado = horEx.ImportePagado;

                        sbCPNA.AppendLine(string.Format(StringResources.a(87708440), sbITED, gUsuario.Iniciales));
                        sbCPNA.Append(string.Format(StringResources.a(87708504), drow[StringResources.a(87572657)], drow[StringResources.a(87572653)], drow[StringResources.a(87572633)], drow[StringResources.a(87572726)], drow[StringResources.a(87572717)]));
                        sbCPNA.Append(string.Format(StringResources.a(87708504), string.Empty, string.Empty, drow[StringResources.a(87609817)], drow[StringResources.a(87572782)], drow[StringResources.a(87572743)]));
                        sbCPNA.Append(string.Format(StringResources.a(87661581), drow[StringResources.a(87572861)], drow[StringResources.a(87572840)], drow[StringResources.a(87604898)], drow[StringResources.a(87572805)], drow[StringResources.a(87572913)], drow[StringResources.a(87572911)]));
                        // No type value goes in the fourth slot here; it is empty, next to this
                        // section's fixed resource value.
                        sbCPNA.Append(string.Format(StringResources.a(87661581), string.Empty, drow[StringResources.a(87609684)], drow[StringResources.a(87572982)], string.Empty, StringResources.a(87590027), drow[StringResources.a(87574055)]));
                        // TipoHoras replaces the drow value that the other three sections put in
                        // the first slot of this group.
                        sbCPNA.Append(string.Format(StringResources.a(87661581), horEx.TipoHoras, drow[StringResources.a(87574026)], drow[StringResources.a(87574112)], drow[StringResources.a(87609703)], drow[StringResources.a(87574098)], drow[StringResources.a(87574088)]));
                        sbCPNA.Append(string.Format(StringResources.a(87661581), drow[StringResources.a(87574207)], drow[StringResources.a(87574161)], drow[StringResources.a(87574152)], drow[StringResources.a(87574244)], drow[StringResources.a(87574227)], drow[StringResources.a(87574211)]));
                        sbCPNA.Append(string.Format(StringResources.a(87661581), drow[StringResources.a(87574309)], drow[StringResources.a(87574315)], drow[StringResources.a(87574287)], drow[StringResources.a(87574394)], drow[StringResources.a(87574358)], drow[StringResources.a(87574339)]));
                        sbCPNA.Append(string.Format(StringResources.a(87661581), drow[StringResources.a(87614266)], drow[StringResources.a(87574460)], drow[StringResources.a(87574441)], drow[StringResources.a(87574425)], drow[StringResources.a(87574414)], drow[StringResources.a(87574500)]));
                        // The Concepto and Clave slots are left empty, because HorasExtra entries
                        // supply neither.
                        sbCPNA.Append(string.Format(StringResources.a(87661581), string.Empty, drow[StringResources.a(87574468)], drow[StringResources.a(87573559)], string.Empty, string.Empty, drow[StringResources.a(87573507)].ToString()));


                        sbCPNA.Append(string.Format(StringResources.a(87661581),
                            drow[StringResources.a(87573616)], drow[StringResources.a(87573601)], drow[StringResources.a(87573593)],
                            drow[StringResources.a(87573685)], string.Empty, Convert.ToDateTime(drow[StringResources.a(87573636)]).ToString(StringResources.a(87612144))));
                        sbCPNA.Append(string.Format(StringResources.a(87708583), Convert.ToDateTime(drow[StringResources.a(87573745)]).ToString(StringResources.a(87612144)), Convert.ToDateTime(drow[StringResources.a(87573718)]).ToString(StringResources.a(87612144)),
                            Convert.ToDateTime(drow[StringResources.a(87573704)]).ToString(StringResources.a(87612144)), 0, 0, StringResources.a(87708546)));
                        sbCPNA.Append(string.Format(StringResources.a(87708475), StringResources.a(87708667), 0, 1, drow[StringResources.a(87609832)], drow[StringResources.a(87573933)],
                            drow[StringResources.a(87573892)]));
                        // ImportePagado replaces the last drow value of this group.
                        sbCPNA.Append(string.Format(StringResources.a(87708475), drow[StringResources.a(87614250)], drow[StringResources.a(87574002)], drow[StringResources.a(87573970)],
                            drow[StringResources.a(87579190)], drow[StringResources.a(87579182)], ImportePagado));
                        // The two amount slots are zero; HorasExtra fills the third slot and Dias
                        // the fifth.
                        sbCPNA.Append(string.Format(StringResources.a(87708475), 0, 0, HorasExtra, 0, Dias, 0));
                        sbCPNA.Append(string.Format(StringResources.a(87708475), drow[StringResources.a(87579351)], drow[StringResources.a(87579339)], 0, 0, 0, 0));
                        sbCPNA.Append(string.Format(StringResources.a(87708475), 0, 0, 0, 0, 0, 0));
                        sbCPNA.Append(string.Format(StringResources.a(87708475), 0, 0, 0, 0, 0, 0));
                        // This group uses AppendLine where the first two sections use Append, so a
                        // line break comes before the closing text of each HorasExtra record.
                        sbCPNA.AppendLine(string.Format(StringResources.a(87706603), 0, 0, 0));

                        sbCPNA.AppendLine(StringResources.a(87708630));
                    }
                }

            // The Incapacidad section follows the same guard-and-loop shape, one record per entry.
            if (Nomina11.IncapacidadEntity != null)
                if (Nomina11.IncapacidadEntity.Count > 0)
                {
                    foreach (var inca in Nomina11.IncapacidadEntity)
                    {
                        // These three fields are taken as they are, with no null defaults, because
                        // none of them is used with Replace.
                        object DiasIncapacidad = inca.DiasIncapacidad;
                        object Descuento = inca.Descuento;
                        object TipoIncapacidad = inca.TipoIncapacidad;

                        sbCPNA.AppendLine(string.Format(StringResources.a(87708440), sbITED, gUsuario.Iniciales));
                        sbCPNA.Append(string.Format(StringResources.a(87708504), drow[StringResources.a(87572657)], drow[StringResources.a(87572653)], drow[StringResources.a(87572633)], drow[StringResources.a(87572726)], drow[StringResources.a(87572717)]));
                        sbCPNA.Append(string.Format(StringResources.a(87708504), string.Empty, string.Empty, drow[StringResources.a(87609817)], drow[StringResources.a(87572782)], drow[StringResources.a(87572743)]));
                        sbCPNA.Append(string.Format(StringResources.a(87661581), drow[StringResources.a(87572861)], drow[StringResources.a(87572840)], drow[StringResources.a(87604898)], drow[StringResources.a(87572805)], drow[StringResources.a(87572913)], drow[StringResources.a(87572911)]));
                        // The type slot is empty here too, next to this section's own fixed
                        // resource value.
                        sbCPNA.Append(string.Format(StringResources.a(87661581), string.Empty, drow[StringResources.a(87609684)], drow[StringResources.a(87572982)], string.Empty, StringResources.a(87591768), drow[StringResources.a(87574055)]));
                        sbCPNA.Append(string.Format(StringResources.a(87661581), drow[StringResources.a(87574034)], drow[StringResources.a(87574026)], drow[StringResources.a(87574112)], drow[StringResources.a(87609703)], drow[StringResources.a(87574098)], drow[StringResources.a(87574088)]));
                        sbCPNA.Append(string.Format(StringResources.a(87661581), drow[StringResources.a(87574207)], drow[StringResources.a(87574161)], drow[StringResources.a(87574152)], drow[StringResources.a(87574244)], drow[StringResources.a(87574227)], drow[StringResources.a(87574211)]));
                        sbCPNA.Append(string.Format(StringResources.a(87661581), drow[StringResources.a(87574309)], drow[StringResources.a(87574315)], drow[StringResources.a(87574287)], drow[StringResources.a(87574394)], drow[StringResources.a(87574358)], drow[StringResources.a(87574339)]));
                        sbCPNA.Append(string.Format(StringResources.a(87661581), drow[StringResources.a(87614266)], drow[StringResources.a(87574460)], drow[StringResources.a(87574441)], drow[StringResources.a(87574425)], drow[StringResources.a(87574414)], drow[StringResources.a(87574500)]));
                        sbCPNA.Append(string.Format(StringResources.a(87661581), string.Empty, drow[StringResources.a(87574468)], drow[StringResources.a(87573559)], string.Empty, string.Empty, drow[StringResources.a(87573507)].ToString()));
                        // The fifth slot holds the number 0, where the other sections leave it
                        // empty.
                        sbCPNA.Append(string.Format(StringResources.a(87661581), drow[StringResources.a(87573616)], drow[StringResources.a(87573601)], drow[StringResources.a(87573593)], drow[StringResources.a(87573685)], 0,
                            Convert.ToDateTime(drow[StringResources.a(87573636)]).ToString(StringResources.a(87612144))));
                        sbCPNA.Append(string.Format(StringResources.a(87708583), Convert.ToDateTime(drow[StringResources.a(87573745)]).ToString(StringResources.a(87612144)), Convert.ToDateTime(drow[StringResources.a(87573718)]).ToString(StringResources.a(87612144)),
                            Convert.ToDateTime(drow[StringResources.a(87573704)]).ToString(StringResources.a(87612144)), 0, 0, StringResources.a(87708546)));
                        // TipoIncapacidad replaces the drow value that the other sections put in
                        // the fifth slot of this group.
                        sbCPNA.Append(string.Format(StringResources.a(87708475), StringResources.a(87708667), 0, 1, drow[StringResources.a(87609832)], TipoIncapacidad,
                            drow[StringResources.a(87573892)]));
                        sbCPNA.Append(string.Format(StringResources.a(87708475), drow[StringResources.a(87614250)], drow[StringResources.a(87574002)], drow[StringResources.a(87573970)],
                            drow[StringResources.a(87579190)], drow[StringResources.a(87579182)], drow[StringResources.a(87579162)]));
                        // Both amount slots are zero; DiasIncapacidad goes in the fourth slot and
                        // Descuento in the sixth, with drow values in between.
                        sbCPNA.Append(string.Format(StringResources.a(87708475), 0, 0, drow[StringResources.a(87579210)], DiasIncapacidad, drow[StringResources.a(87579289)],
                            Descuento));
                        sbCPNA.Append(string.Format(StringResources.a(87708475), drow[StringResources.a(87579351)], drow[StringResources.a(87579339)], 0, 0, 0, 0));
                        sbCPNA.Append(string.Format(StringResources.a(87708475), 0, 0, 0, 0, 0, 0));
                        sbCPNA.Append(string.Format(StringResources.a(87708475), 0, 0, 0, 0, 0, 0));
                        sbCPNA.AppendLine(string.Format(StringResources.a(87706603), 0, 0, 0));
                        // Ends the Incapacidad record, after the line break added by the
                        // AppendLine above.
                        sbCPNA.AppendLine(StringResources.a(87708630));
                    }
                }

            // The lookup helper gets this DAL's own connection string, so the header table name
            // and book id come from the same database.
            CLS_MAESTRA cLS = new CLS_MAESTRA { ConnectionString = base.ConnectionString };
            cLS.GetHeaderTableName(StringResources.a(87595847));
            // Gets the header table name for a fixed resource key, then that table's book id. Both
            // feed the closing line.
            var HeaderTableName = cLS.GetHeaderTableName(StringResources.a(87615373));
            var IBookId = cLS.GetBookIdbyTableName(HeaderTableName);
            // The closing line goes after every record. It is appended even when none of the four
            // sections produced a record, because it has no guard.
            sbCPNA.AppendLine(string.Format(StringResources.a(87723283), gReciboSATTablename, HeaderTableName, IBookId, MaestraInfo.ClaveNomina, MaestraInfo.uuid));


            // Returns the built text. The entries of Nomina11 keep any empty-string defaults the
            // loops assigned.
            return sbCPNA.ToString();
        }
    }
}
