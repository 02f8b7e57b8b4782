// Stand-in for Microsoft.Office.Interop.Excel (Excel's COM interop; there is no COM here): the members
// the Paper import calls to read a workbook, written over NPOI, which opens .xls and .xlsx files.
// Workbooks are read into memory and the file is left free; nothing is written back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NPOI.SS.UserModel;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlPlatform { xlMacintosh = 1, xlWindows = 2, xlMSDOS = 3 }

    public class Application
    {
        public Workbooks Workbooks { get; } = new Workbooks();
    }

    /// <summary>Libros abiertos por la aplicación.</summary>
    public class Workbooks
    {
        private readonly List<Workbook> abiertos = new List<Workbook>();

        /// <summary>Abre un .xls o .xlsx; de los demás parámetros de Excel ninguno cambia la lectura.</summary>
        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password, object WriteResPassword,
            object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable, object Notify, object Converter,
            object AddToMru, object Local, object CorruptLoad)
        {
            using (FileStream archivo = new FileStream(Filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                Workbook libro = new Workbook(WorkbookFactory.Create(archivo));
                abiertos.Add(libro);
                return libro;
            }
        }

        public void Close()
        {
            foreach (Workbook libro in abiertos) libro.Npoi.Close();
            abiertos.Clear();
        }
    }

    public class Workbook
    {
        internal readonly IWorkbook Npoi;

        internal Workbook(IWorkbook npoi) { Npoi = npoi; }

        public IEnumerable<Worksheet> Sheets { get { return Enumerable.Range(0, Npoi.NumberOfSheets).Select(i => new Worksheet(Npoi.GetSheetAt(i))); } }

        public object ActiveSheet { get { return new Worksheet(Npoi.GetSheetAt(Npoi.ActiveSheetIndex)); } }
    }

    public class Worksheet
    {
        private readonly ISheet hoja;

        internal Worksheet(ISheet hoja) { this.hoja = hoja; }

        public string Name { get { return hoja.SheetName; } }

        /// <summary>Todas las celdas; Cells[fila, columna] cuenta desde 1.</summary>
        public Range Cells { get { return new Range(hoja, 0, 0); } }
    }

    /// <summary>Celda de una hoja (fila y columna desde 0).</summary>
    public class Range
    {
        private readonly ISheet hoja;
        private readonly int fila, columna;

        internal Range(ISheet hoja, int fila, int columna)
        {
            this.hoja = hoja;
            this.fila = fila;
            this.columna = columna;
        }

        /// <summary>Celda en la fila y columna dadas, contadas desde 1 a partir de esta.</summary>
        public Range this[object RowIndex, object ColumnIndex]
        {
            get { return new Range(hoja, fila + Convert.ToInt32(RowIndex) - 1, columna + Convert.ToInt32(ColumnIndex) - 1); }
        }

        /// <summary>
        /// Valor como lo da Excel: null si está vacía, double para números y fechas, string, bool, o
        /// el código de error de Excel (int); de una fórmula, su último resultado.
        /// </summary>
        public object Value2
        {
            get
            {
                ICell celda = hoja.GetRow(fila)?.GetCell(columna);
                if (celda == null) return null;
                switch (celda.CellType == CellType.Formula ? celda.CachedFormulaResultType : celda.CellType)
                {
                    case CellType.Numeric: return celda.NumericCellValue;
                    case CellType.String: return celda.StringCellValue;
                    case CellType.Boolean: return celda.BooleanCellValue;
                    case CellType.Error: return unchecked((int)0x800A0000) + 2000 + celda.ErrorCellValue;
                    default: return null;
                }
            }
        }
    }
}
