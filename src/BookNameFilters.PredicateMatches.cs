/*
 * Tests a book record against fixed names, one predicate per method, each returning whether the
 * record's BookName equals what StringResources.a gives for a numeric key. The 36 methods use only
 * four keys, so many are interchangeable: 87578979 serves 01, 35 and 36; 87677430 serves 02, 03
 * and 20 to 29; 87615373 serves 04, 05, 16 to 19 and 30 to 34; 87579059 serves 06 to 15. No method
 * here reads state of PredicateCache, so calls may come in any order and any number of times.
 */
using System;
using LORVAVEX.MINETRA.Satelites.Procnasa.v5.DataLayer.Procnasa.Package;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.SATProcess;
using LORVAVEX.MINETRA.Satelites.Procnasa.ConsoftProcess;
using System.Data.OleDb;
using System.Data.Odbc;
using CFDLib; 
using Org.BouncyCastle.Asn1.X509;

internal sealed partial class BookNameFilters
{
    private sealed partial class PredicateCache
    {
        /// <summary>
        /// Shares key 87578979 with MatchesBookName35 and MatchesBookName36, so the three give the
        /// same answer for one book as long as StringResources.a returns the same value for that
        /// key on each call.
        /// </summary>
        internal bool MatchesBookName01(CLS_SATProcess_DAL.SATBooks book)
        {
            // This is exact equality. A book name that differs only in case or in surrounding
            // spaces does not match.
            // Any other name gives false, including a name of a different group. A caller that
            // tries several predicates needs the one whose key names its sheet.
            return book.BookName == StringResources.a(87578979);
        }

        /// <summary>
        /// First of the twelve methods on key 87677430; MatchesBookName03 and MatchesBookName20
        /// through 29 repeat this comparison exactly.
        /// </summary>
        internal bool MatchesBookName02(CLS_SATProcess_DAL.SATBooks book)
        {
            return book.BookName == StringResources.a(87677430);
        }

        /// <summary>
        /// Identical to MatchesBookName02, so changing the key in only one of them makes the two
        /// predicates disagree for the same book.
        /// </summary>
        internal bool MatchesBookName03(CLS_SATProcess_DAL.SATBooks book)
        {
            return book.BookName == StringResources.a(87677430);
        }

        /// <summary>
        /// Starts the 87615373 group; MatchesBookName05, 16 to 19 and 30 to 34 repeat the same
        /// comparison.
        /// </summary>
        internal bool MatchesBookName04(CLS_SATProcess_DAL.SATBooks book)
        {
            return book.BookName == StringResources.a(87615373);
        }

        internal bool MatchesBookName05(CLS_SATProcess_DAL.SATBooks book)
        {
            return book.BookName == StringResources.a(87615373);
        }

        internal bool MatchesBookName06(CLS_SATProcess_DAL.SATBooks book)
        {
            // First of ten consecutive methods, MatchesBookName06 through 15, that all compare
            // against key 87579059, so running all ten over one book yields ten identical results.
            return book.BookName == StringResources.a(87579059);
        }

        internal bool MatchesBookName07(CLS_SATProcess_DAL.SATBooks book)
        {
            return book.BookName == StringResources.a(87579059);
        }

        internal bool MatchesBookName08(CLS_SATProcess_DAL.SATBooks book)
        {
            return book.BookName == StringResources.a(87579059);
        }

        internal bool MatchesBookName09(CLS_SATProcess_DAL.SATBooks book)
        {
            return book.BookName == StringResources.a(87579059);
        }

        internal bool MatchesBookName10(CLS_SATProcess_DAL.SATBooks book)
        {
            return book.BookName == StringResources.a(87579059);
        }

        internal bool MatchesBookName11(CLS_SATProcess_DAL.SATBooks book)
        {
            return book.BookName == StringResources.a(87579059);
        }

        internal bool MatchesBookName12(CLS_SATProcess_DAL.SATBooks book)
        {
            return book.BookName == StringResources.a(87579059);
        }

        internal bool MatchesBookName13(CLS_SATProcess_DAL.SATBooks book)
        {
            return book.BookName == StringResources.a(87579059);
        }

        internal bool MatchesBookName14(CLS_SATProcess_DAL.SATBooks book)
        {
            return book.BookName == StringResources.a(87579059);
        }

        internal bool MatchesBookName15(CLS_SATProcess_DAL.SATBooks book)
        {
            return book.BookName == StringResources.a(87579059);
        }

        internal bool MatchesBookName16(CLS_SATProcess_DAL.SATBooks book)
        {
            // Returns to key 87615373 after the 87579059 run, so MatchesBookName16 matches exactly
            // the books that MatchesBookName04 matches.
            return book.BookName == StringResources.a(87615373);
        }

        internal bool MatchesBookName17(CLS_SATProcess_DAL.SATBooks book)
        {
            return book.BookName == StringResources.a(87615373);
        }

        internal bool MatchesBookName18(CLS_SATProcess_DAL.SATBooks book)
        {
            return book.BookName == StringResources.a(87615373);
        }

        internal bool MatchesBookName19(CLS_SATProcess_DAL.SATBooks book)
        {
            return book.BookName == StringResources.a(87615373);
        }

        internal bool MatchesBookName20(CLS_SATProcess_DAL.SATBooks book)
        {
            // From here ten methods in a row reuse key 87677430 from MatchesBookName02 and 03; a
            // book whose name equals that keyed value satisfies all twelve.
            return book.BookName == StringResources.a(87677430);
        }

        internal bool MatchesBookName21(CLS_SATProcess_DAL.SATBooks book)
        {
            return book.BookName == StringResources.a(87677430);
        }

        internal bool MatchesBookName22(CLS_SATProcess_DAL.SATBooks book)
        {
            return book.BookName == StringResources.a(87677430);
        }

        internal bool MatchesBookName23(CLS_SATProcess_DAL.SATBooks book)
        {
            return book.BookName == StringResources.a(87677430);
        }

        internal bool MatchesBookName24(CLS_SATProcess_DAL.SATBooks book)
        {
            return book.BookName == StringResources.a(87677430);
        }

        internal bool MatchesBookName25(CLS_SATProcess_DAL.SATBooks book)
        {
            return book.BookName == StringResources.a(87677430);
        }

        internal bool MatchesBookName26(CLS_SATProcess_DAL.SATBooks book)
        {
            return book.BookName == StringResources.a(87677430);
        }

        internal bool MatchesBookName27(CLS_SATProcess_DAL.SATBooks book)
        {
            return book.BookName == StringResources.a(87677430);
        }

        internal bool MatchesBookName28(CLS_SATProcess_DAL.SATBooks book)
        {
            return book.BookName == StringResources.a(87677430);
        }

        internal bool MatchesBookName29(CLS_SATProcess_DAL.SATBooks book)
        {
            return book.BookName == StringResources.a(87677430);
        }

        internal bool MatchesBookName30(CLS_SATProcess_DAL.SATBooks book)
        {
            // MatchesBookName30 through 34 close the 87615373 group, which with 04, 05 and 16 to
            // 19 holds eleven methods in total.
            return book.BookName == StringResources.a(87615373);
        }

        internal bool MatchesBookName31(CLS_SATProcess_DAL.SATBooks book)
        {
            return book.BookName == StringResources.a(87615373);
        }

        internal bool MatchesBookName32(CLS_SATProcess_DAL.SATBooks book)
        {
            return book.BookName == StringResources.a(87615373);
        }

        internal bool MatchesBookName33(CLS_SATProcess_DAL.SATBooks book)
        {
            return book.BookName == StringResources.a(87615373);
        }

        internal bool MatchesBookName34(CLS_SATProcess_DAL.SATBooks book)
        {
            return book.BookName == StringResources.a(87615373);
        }

        internal bool MatchesBookName35(CLS_SATProcess_DAL.SATBooks book)
        {
            // MatchesBookName35 and 36 take key 87578979 from MatchesBookName01, making it the
            // smallest group, with three methods.
            return book.BookName == StringResources.a(87578979);
        }

        internal bool MatchesBookName36(CLS_SATProcess_DAL.SATBooks book)
        {
            // Last predicate; a book whose name equals none of the four keyed values fails every
            // one of the 36 methods.
            return book.BookName == StringResources.a(87578979);
        }
    }
}
