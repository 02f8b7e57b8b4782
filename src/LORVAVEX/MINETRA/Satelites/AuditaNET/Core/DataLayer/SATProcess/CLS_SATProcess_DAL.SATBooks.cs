/*
 * Selects SATBooks entries by name. The nested BookFilters class holds instance predicates, and
 * each one compares a book's BookName with a single string fetched from StringResources.a by a
 * numeric key. SATBooks carries a book's name, its table of data and three document counters. The
 * predicates read only BookName, so a book's DataContent and counters never affect whether it
 * matches. Because SATBooks is a struct passed by value, each predicate works on a copy and cannot
 * change the caller's entry.
 */
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.SATProcess
{
    using System.Data;

    public partial class CLS_SATProcess_DAL
    {
        private sealed partial class BookFilters
        {
            /// <summary>
            /// Uses the string == operator, which is ordinal and case-sensitive, so a name that
            /// differs only in letter case or trailing spaces does not match. A null BookName
            /// matches only if the lookup also returns null.
            /// </summary>
            internal bool MatchBookName01(CLS_SATProcess_DAL.SATBooks book)
            {
                // The key is resolved on every call, since BookFilters stores nothing between
                // calls. Testing a list of n books runs StringResources.a n times.
                return book.BookName == global::StringResources.a(87579059);
            }

            internal bool MatchBookName02(CLS_SATProcess_DAL.SATBooks book)
            {
                return book.BookName == global::StringResources.a(87678777);
            }

            internal bool MatchBookName03(CLS_SATProcess_DAL.SATBooks book)
            {
                return book.BookName == global::StringResources.a(87619196);
            }

            internal bool MatchBookName04(CLS_SATProcess_DAL.SATBooks book)
            {
                return book.BookName == global::StringResources.a(87617814);
            }

            internal bool MatchBookName05(CLS_SATProcess_DAL.SATBooks book)
            {
                return book.BookName == global::StringResources.a(87678002);
            }

            internal bool MatchBookName06(CLS_SATProcess_DAL.SATBooks book)
            {
                return book.BookName == global::StringResources.a(87677974);
            }

            internal bool MatchBookName07(CLS_SATProcess_DAL.SATBooks book)
            {
                return book.BookName == global::StringResources.a(87678078);
            }

            internal bool MatchBookName08(CLS_SATProcess_DAL.SATBooks book)
            {
                return book.BookName == global::StringResources.a(87678041);
            }

            internal bool MatchBookName09(CLS_SATProcess_DAL.SATBooks book)
            {
                return book.BookName == global::StringResources.a(87678137);
            }

            internal bool MatchBookName10(CLS_SATProcess_DAL.SATBooks book)
            {
                return book.BookName == global::StringResources.a(87589757);
            }

            internal bool MatchBookName11(CLS_SATProcess_DAL.SATBooks book)
            {
                return book.BookName == global::StringResources.a(87595916);
            }

            internal bool MatchBookName12(CLS_SATProcess_DAL.SATBooks book)
            {
                return book.BookName == global::StringResources.a(87596006);
            }

            internal bool MatchBookName13(CLS_SATProcess_DAL.SATBooks book)
            {
                return book.BookName == global::StringResources.a(87585763);
            }

            internal bool MatchBookName14(CLS_SATProcess_DAL.SATBooks book)
            {
                return book.BookName == global::StringResources.a(87617173);
            }

            internal bool MatchBookName15(CLS_SATProcess_DAL.SATBooks book)
            {
                return book.BookName == global::StringResources.a(87603260);
            }

            internal bool MatchBookName16(CLS_SATProcess_DAL.SATBooks book)
            {
                return book.BookName == global::StringResources.a(87678104);
            }

            internal bool MatchBookName17(CLS_SATProcess_DAL.SATBooks book)
            {
                return book.BookName == global::StringResources.a(87677430);
            }

            internal bool MatchBookName18(CLS_SATProcess_DAL.SATBooks book)
            {
                return book.BookName == global::StringResources.a(87615373);
            }

            /// <summary>
            /// Reads the same key, 87579059, as MatchBookName01, so for any book the two methods
            /// return the same result. MatchBookName20 through MatchBookName26 likewise use the
            /// keys of MatchBookName02 through MatchBookName08, in the same order.
            /// </summary>
            internal bool MatchBookName19(CLS_SATProcess_DAL.SATBooks book)
            {
                return book.BookName == global::StringResources.a(87579059);
            }

            internal bool MatchBookName20(CLS_SATProcess_DAL.SATBooks book)
            {
                return book.BookName == global::StringResources.a(87678777);
            }

            internal bool MatchBookName21(CLS_SATProcess_DAL.SATBooks book)
            {
                return book.BookName == global::StringResources.a(87619196);
            }

            internal bool MatchBookName22(CLS_SATProcess_DAL.SATBooks book)
            {
                return book.BookName == global::StringResources.a(87617814);
            }

            internal bool MatchBookName23(CLS_SATProcess_DAL.SATBooks book)
            {
                return book.BookName == global::StringResources.a(87678002);
            }

            internal bool MatchBookName24(CLS_SATProcess_DAL.SATBooks book)
            {
                return book.BookName == global::StringResources.a(87677974);
            }

            internal bool MatchBookName25(CLS_SATProcess_DAL.SATBooks book)
            {
                return book.BookName == global::StringResources.a(87678078);
            }

            internal bool MatchBookName26(CLS_SATProcess_DAL.SATBooks book)
            {
                return book.BookName == global::StringResources.a(87678041);
            }

            /// <summary>
            /// Reads the same key as MatchBookName09. This method and the ones after it, up to
            /// MatchBookName342, reuse the keys of MatchBookName09 through MatchBookName16 in
            /// order. For example, MatchBookName342 and MatchBookName16 both use 87678104.
            /// </summary>
            internal bool MatchBookName272(CLS_SATProcess_DAL.SATBooks book)
            {
                return book.BookName == global::StringResources.a(87678137);
            }

            internal bool MatchBookName282(CLS_SATProcess_DAL.SATBooks book)
            {
                return book.BookName == global::StringResources.a(87589757);
            }

            internal bool MatchBookName292(CLS_SATProcess_DAL.SATBooks book)
            {
                return book.BookName == global::StringResources.a(87595916);
            }

            internal bool MatchBookName302(CLS_SATProcess_DAL.SATBooks book)
            {
                return book.BookName == global::StringResources.a(87596006);
            }

            internal bool MatchBookName312(CLS_SATProcess_DAL.SATBooks book)
            {
                return book.BookName == global::StringResources.a(87585763);
            }

            internal bool MatchBookName322(CLS_SATProcess_DAL.SATBooks book)
            {
                return book.BookName == global::StringResources.a(87617173);
            }

            internal bool MatchBookName332(CLS_SATProcess_DAL.SATBooks book)
            {
                return book.BookName == global::StringResources.a(87603260);
            }

            internal bool MatchBookName342(CLS_SATProcess_DAL.SATBooks book)
            {
                return book.BookName == global::StringResources.a(87678104);
            }
        }

        /// <summary>
        /// Mutable struct with public fields. Assigning it, or reading it out of a list, yields a
        /// copy, so changing a field on that copy leaves the stored entry as it was until the copy
        /// is written back. A default instance has a null BookName, a null DataContent and all
        /// three counters at 0.
        /// </summary>
        public struct SATBooks
        {
            /// <summary>
            /// The only value the BookFilters predicates test, and the single backing value for
            /// every name property below.
            /// </summary>
            public string BookName;
            /// <summary>
            /// DataTable is a reference type, so all copies of one SATBooks share the same table.
            /// Rows changed through one copy are seen through every other copy.
            /// </summary>
            public System.Data.DataTable DataContent;
            /// <summary>
            /// These are plain int fields with no range or ordering check in this struct. Any value
            /// can be stored, including negatives, and CurrentNumDoc may exceed NextNumDoc.
            /// </summary>
            public int GenericNumDoc;
            public int CurrentNumDoc;
            public int NextNumDoc;
            /// <summary>
            /// Otros nombres con los que se lee el nombre del libro (BookName).
            /// </summary>
            public string Name { get { return BookName; } }
            /// <summary>
            /// Read-only alias, like Name. None of these properties has a setter, so renaming a
            /// book means assigning BookName, which changes all five aliases at once.
            /// </summary>
            public string Cve { get { return BookName; } }
            public string TableName { get { return BookName; } }
            public string SATName { get { return BookName; } }
            public string Table { get { return BookName; } }
        }
    }
}
