/*
 * Turns the XML text stored on a master record into a voucher summary with its detail lines, and
 * holds a set of name tests over SAT book records. ParseVoucherXml loads the record's XML, copies
 * recognised attributes from every voucher element onto one summary object, then builds one detail
 * object per matching element found under the first detail container. A load failure, a missing
 * container, a failed number or date conversion, or a result with no detail lines all end in a
 * null return. The nested PredicateCache offers a shared Instance whose methods each compare a
 * book's BookName with one resource string, next to a block of static Predicate fields typed to
 * the same book record.
 */
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.SATProcess;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using System;
using System.Collections.Generic;
using System.Xml;

internal sealed partial class BookNameFilters
{
    /// <summary>
    /// Builds the summary from item.XML in two passes over the same document, first the voucher
    /// attributes and then the detail rows. Callers must treat null as "no usable voucher", since
    /// every failure path below returns null instead of throwing.
    /// </summary>
    public CLS_ValesDeDespensa_Info ParseVoucherXml(CLS_gMaestraInfo item)
    {
        // The summary and the detail list are created before parsing, so the summary exists on
        // every path that reaches the final checks.
        CLS_ValesDeDespensa_Info valesDeDespensa = new CLS_ValesDeDespensa_Info();
        List<CLS_ValesDeDespensaDET_Info> detalles = new List<CLS_ValesDeDespensaDET_Info>();
        string xml = item.XML;
        XmlDocument xmlDocument = new XmlDocument();
        // With no resolver, LoadXml does not fetch external DTDs or entities that the XML text
        // refers to, so loading depends only on the string itself.
        xmlDocument.XmlResolver = null;
        try
        {
            // Malformed or missing XML makes LoadXml throw, and the catch below turns that into a
            // null result.
            xmlDocument.LoadXml(xml);
        }
        catch (Exception)
        {
            return null;
        }
        try
        {
            // Every element with this tag is visited, so if the document holds several, attributes
            // from later ones overwrite values taken from earlier ones.
            foreach (XmlNode voucherNode in xmlDocument.GetElementsByTagName(StringResources.a(87682558)))
            {
                foreach (XmlAttribute node in voucherNode.Attributes)
                {
                    // Attribute names are lower-cased before comparison, so each resource value
                    // they are compared with must itself be lower case to ever match. Attributes
                    // that match none of the keys are ignored.
                    string name = node.Name.ToLower();
                    if (name == StringResources.a(87618638))
                    {
                        valesDeDespensa.version = Convert.ToDouble(node.Value);
                    }
                    else if (name == StringResources.a(87618669))
                    {
                        valesDeDespensa.tipoOperacion = node.Value;
                    }
                    else if (name == StringResources.a(87682500))
                    {
                        valesDeDespensa.registroPatronal = node.Value;
                    }
                    else if (name == StringResources.a(87679549))
                    {
                        valesDeDespensa.numeroDeCuenta = node.Value;
                    }
                    else if (name == StringResources.a(87603392))
                    {
                        valesDeDespensa.total = Convert.ToDouble(node.Value);
                        // The UUID comes from the source record, not from the XML, and it is set
                        // only when the total attribute is present. A voucher without that
                        // attribute keeps whatever UUID the new summary starts with.
                        valesDeDespensa.UUID = item.uuid;
                    }
                }
            }
            // Only the first container element is searched, and GetElementsByTagName returns
            // matching descendants at any depth beneath it. If no container exists, indexing
            // returns null and the call on it throws NullReferenceException, which the catch turns
            // into a null result.
            foreach (XmlNode detailNode in ((XmlElement)xmlDocument.GetElementsByTagName(StringResources.a(87679528))[0]).GetElementsByTagName(StringResources.a(87679496)))
            {
                // A fresh detail object is made for each matching element, so no field values
                // carry over from one row to the next.
                CLS_ValesDeDespensaDET_Info detalle = new CLS_ValesDeDespensaDET_Info();
                foreach (XmlAttribute node in detailNode.Attributes)
                {
                    string name = node.Name.ToLower();
                    if (name == StringResources.a(87603501))
                    {
                        detalle.identificador = node.Value;
                    }
                    else if (name == StringResources.a(87619436))
                    {
                        // Convert.ToDateTime also uses the current culture. A date text it cannot
                        // parse throws, and that abandons the whole voucher, not just this row.
                        detalle.fecha = Convert.ToDateTime(node.Value);
                    }
                    else if (name == StringResources.a(87619028))
                    {
                        detalle.rfc = node.Value;
                    }
                    else if (name == StringResources.a(87618693))
                    {
                        detalle.curp = node.Value;
                    }
                    else if (name == StringResources.a(87619038))
                    {
                        detalle.nombre = node.Value;
                    }
                    else if (name == StringResources.a(87679593))
                    {
                        detalle.numSeguridadSocial = node.Value;
                    }
                    else if (name == StringResources.a(87619096))
                    {
                        // The amount is parsed the same way as the summary total, for example a
                        // value of 150.50 becomes the double 150.5 under a culture that uses a dot
                        // as the decimal separator.
                        detalle.importe = Convert.ToDouble(node.Value);
                    }
                }
                // The row is added even when none of its attributes matched, so an element with no
                // recognised attributes still counts as a detail line.
                detalles.Add(detalle);
            }
            // Detalles is assigned only when at least one row was found. Otherwise the summary
            // keeps its initial Detalles value.
            if (detalles.Count > 0)
            {
                valesDeDespensa.Detalles = detalles;
            }
        }
        catch (Exception)
        {
            // Any exception thrown during either pass, whether a bad conversion or a missing
            // container, discards the partial summary and returns null.
            return null;
        }
        // A summary is returned only when it holds at least one detail line. For example, a
        // document with a voucher element but an empty detail container yields null.
        if (valesDeDespensa == null || valesDeDespensa.Detalles.Count <= 0)
        {
            return null;
        }
        return valesDeDespensa;
    }

    [Serializable]
    private sealed partial class PredicateCache
    {
        /// <summary>
        /// One hundred and five static Predicate slots typed to the SAT book record. Nothing in
        /// this class assigns them, so each one holds whatever delegate other code stores there,
        /// and it stays null until that happens.
        /// </summary>
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter1;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter2;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter3;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter4;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter5;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter6;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter7;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter8;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter9;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter10;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter11;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter12;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter13;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter14;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter15;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter16;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter17;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter18;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter19;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter20;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter21;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter22;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter23;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter24;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter25;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter26;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter27;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter28;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter29;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter30;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter31;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter32;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter33;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter34;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter35;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter36;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter37;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter38;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter39;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter40;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter41;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter42;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter43;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter44;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter45;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter46;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter47;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter48;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter49;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter50;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter51;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter52;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter53;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter54;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter55;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter56;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter57;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter58;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter59;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter60;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter61;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter62;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter63;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter64;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter65;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter66;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter67;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter68;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter69;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter70;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter71;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter72;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter73;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter74;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter75;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter76;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter77;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter78;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter79;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter80;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter81;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter82;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter83;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter84;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter85;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter86;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter87;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter88;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter89;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter90;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter91;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter92;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter93;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter94;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter95;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter96;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter97;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter98;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter99;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter100;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter101;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter102;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter103;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter104;
        public static Predicate<CLS_SATProcess_DAL.SATBooks> BookFilter105;
        /// <summary>
        /// A single shared instance built when the class is first initialised, so the instance
        /// methods below can be used without creating a new cache.
        /// </summary>
        public static readonly PredicateCache Instance = new PredicateCache();

        /// <summary>
        /// The string comparison with == is ordinal and case-sensitive, so a book whose BookName
        /// differs only in letter case does not match, and a null BookName gives false.
        /// </summary>
        internal bool MatchBookNameFirst(CLS_SATProcess_DAL.SATBooks book)
        {
            return book.BookName == StringResources.a(87677430);
        }

        /// <summary>
        /// Compares against the same resource key as MatchBookNameFirst, so the two methods always
        /// return the same result for a given book.
        /// </summary>
        internal bool MatchBookNameSecond(CLS_SATProcess_DAL.SATBooks book)
        {
            return book.BookName == StringResources.a(87677430);
        }

        /// <summary>
        /// Tests against a second key, which this method shares with MatchBookNameFourth.
        /// </summary>
        internal bool MatchBookNameThird(CLS_SATProcess_DAL.SATBooks book)
        {
            return book.BookName == StringResources.a(87615373);
        }

        /// <summary>
        /// Same key as MatchBookNameThird, so the two results always agree.
        /// </summary>
        internal bool MatchBookNameFourth(CLS_SATProcess_DAL.SATBooks book)
        {
            return book.BookName == StringResources.a(87615373);
        }

        /// <summary>
        /// This key is shared by six methods, from this one through MatchBookNameTenth.
        /// </summary>
        internal bool MatchBookNameFifth(CLS_SATProcess_DAL.SATBooks book)
        {
            return book.BookName == StringResources.a(87579059);
        }

        /// <summary>
        /// Same comparison as MatchBookNameFifth.
        /// </summary>
        internal bool MatchBookNameSixth(CLS_SATProcess_DAL.SATBooks book)
        {
            return book.BookName == StringResources.a(87579059);
        }

        /// <summary>
        /// Same comparison as MatchBookNameFifth.
        /// </summary>
        internal bool MatchBookNameSeventh(CLS_SATProcess_DAL.SATBooks book)
        {
            return book.BookName == StringResources.a(87579059);
        }

        /// <summary>
        /// Same comparison as MatchBookNameFifth.
        /// </summary>
        internal bool MatchBookNameEighth(CLS_SATProcess_DAL.SATBooks book)
        {
            return book.BookName == StringResources.a(87579059);
        }

        /// <summary>
        /// Same comparison as MatchBookNameFifth.
        /// </summary>
        internal bool MatchBookNameNinth(CLS_SATProcess_DAL.SATBooks book)
        {
            return book.BookName == StringResources.a(87579059);
        }

        /// <summary>
        /// Same comparison as MatchBookNameFifth, the last of the six methods sharing that key.
        /// </summary>
        internal bool MatchBookNameTenth(CLS_SATProcess_DAL.SATBooks book)
        {
            return book.BookName == StringResources.a(87579059);
        }

        /// <summary>
        /// Uses the same key as MatchBookNameFifth, so this is a seventh method with that
        /// comparison.
        /// </summary>
        internal bool MatchBookNameEleventh(CLS_SATProcess_DAL.SATBooks book)
        {
            return book.BookName == StringResources.a(87579059);
        }

        /// <summary>
        /// Uses the same key as MatchBookNameFifth as well. A change to that key changes the result
        /// of all eight methods from MatchBookNameFifth through this one.
        /// </summary>
        internal bool MatchBookNameTwelfth(CLS_SATProcess_DAL.SATBooks book)
        {
            return book.BookName == StringResources.a(87579059);
        }
    }
}
