// Stand-in for SpreadsheetGear (not served here): the workbook, worksheet and range members the
// Article 69 reports call, written over NPOI. Workbooks are HSSF, the Excel 97-2003 .xls format that
// FileFormat.Excel8 names, and are really saved.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace SpreadsheetGear
{
    public enum FileFormat { Excel8 }

    public static class Factory
    {
        /// <summary>Libro nuevo con una hoja; la cultura da el formato de las fechas que se escriban.</summary>
        public static IWorkbook GetWorkbook(CultureInfo culture) => new Libro(culture);
    }

    public interface IWorkbook
    {
        IWorksheets Worksheets { get; }
        void SaveAs(string filename, FileFormat fileFormat);
        void Close();
    }

    /// <summary>Hojas del libro: índice desde 0; Add agrega una al final.</summary>
    public interface IWorksheets
    {
        IWorksheet this[int index] { get; }
        IWorksheet Add();
    }

    public interface IWorksheet
    {
        string Name { get; set; }
        IRange Cells { get; }
        IRange UsedRange { get; }
    }

    public interface IRange
    {
        /// <summary>Rango con la dirección dada ("A1", "A1:E1"), relativa a la celda superior izquierda de este rango.</summary>
        IRange this[string address] { get; }
        IRange Columns { get; }
        IRange EntireColumn { get; }
        IFont Font { get; }
        IInterior Interior { get; }
        string NumberFormat { set; }
        void AutoFit();
        void CopyFromDataTable(DataTable dataTable, Data.SetDataFlags flags);
    }

    public interface IFont
    {
        bool Bold { set; }
    }

    public interface IInterior
    {
        /// <summary>Relleno sólido con el color más parecido de la paleta del .xls.</summary>
        System.Drawing.Color Color { set; }
    }

    /// <summary>Libro sobre un HSSFWorkbook de NPOI; es también su lista de hojas.</summary>
    internal class Libro : IWorkbook, IWorksheets
    {
        internal readonly HSSFWorkbook Npoi = new HSSFWorkbook();
        internal readonly CultureInfo Cultura;
        private readonly Dictionary<string, ICellStyle> estilos = new Dictionary<string, ICellStyle>();

        internal Libro(CultureInfo cultura)
        {
            Cultura = cultura;
            Npoi.CreateSheet("Sheet1");
        }

        public IWorksheets Worksheets => this;

        public IWorksheet this[int index] => new Hoja(this, Npoi.GetSheetAt(index));

        public IWorksheet Add() => new Hoja(this, Npoi.CreateSheet("Sheet" + (Npoi.NumberOfSheets + 1)));

        public void SaveAs(string filename, FileFormat fileFormat)
        {
            using (FileStream archivo = File.Create(filename)) Npoi.Write(archivo);
        }

        public void Close() => Npoi.Close();

        /// <summary>
        /// Estilo igual a estiloBase con un cambio; se guarda por clave para no repetir estilos (el
        /// formato .xls admite unos 4000).
        /// </summary>
        internal ICellStyle Estilo(ICellStyle estiloBase, string clave, Action<ICellStyle> cambio)
        {
            clave = estiloBase.Index + "|" + clave;
            if (!estilos.TryGetValue(clave, out ICellStyle estilo))
            {
                estilo = Npoi.CreateCellStyle();
                estilo.CloneStyleFrom(estiloBase);
                cambio(estilo);
                estilos[clave] = estilo;
            }
            return estilo;
        }
    }

    internal class Hoja : IWorksheet
    {
        private readonly Libro libro;
        private readonly ISheet hoja;

        internal Hoja(Libro libro, ISheet hoja)
        {
            this.libro = libro;
            this.hoja = hoja;
        }

        public string Name
        {
            get => hoja.SheetName;
            set => libro.Npoi.SetSheetName(libro.Npoi.GetSheetIndex(hoja), value);
        }

        public IRange Cells => new Rango(libro, hoja, 0, 0, Rango.UltimaFila, Rango.UltimaColumna);

        /// <summary>Rango de las celdas escritas; A1 si la hoja está vacía.</summary>
        public IRange UsedRange
        {
            get
            {
                List<IRow> filas = Enumerable.Range(0, hoja.LastRowNum + 1).Select(hoja.GetRow).Where(f => f != null && f.LastCellNum > 0).ToList();
                if (filas.Count == 0) return new Rango(libro, hoja, 0, 0, 0, 0);
                return new Rango(libro, hoja, filas.Min(f => f.RowNum), filas.Min(f => f.FirstCellNum), filas.Max(f => f.RowNum), filas.Max(f => f.LastCellNum) - 1);
            }
        }
    }

    /// <summary>Rango rectangular de una hoja (filas y columnas desde 0, extremos incluidos); es también su fuente y su relleno.</summary>
    internal class Rango : IRange, IFont, IInterior
    {
        internal const int UltimaFila = 65535, UltimaColumna = 255;
        /// <summary>Estilo que el .xls da a una celda nueva.</summary>
        private const short EstiloCelda = 0x0F;
        private readonly Libro libro;
        private readonly ISheet hoja;
        private readonly int fila1, columna1, fila2, columna2;

        internal Rango(Libro libro, ISheet hoja, int fila1, int columna1, int fila2, int columna2)
        {
            this.libro = libro;
            this.hoja = hoja;
            this.fila1 = fila1;
            this.columna1 = columna1;
            this.fila2 = fila2;
            this.columna2 = columna2;
        }

        public IRange this[string address]
        {
            get
            {
                // Las esquinas pueden venir en cualquier orden ("J2:J1" es "J1:J2").
                string[] esquinas = address.Split(':');
                CellReference a = new CellReference(esquinas[0]), b = new CellReference(esquinas[esquinas.Length - 1]);
                return new Rango(libro, hoja, fila1 + Math.Min(a.Row, b.Row), columna1 + Math.Min(a.Col, b.Col),
                    fila1 + Math.Max(a.Row, b.Row), columna1 + Math.Max(a.Col, b.Col));
            }
        }

        public IRange Columns => this;

        public IRange EntireColumn => new Rango(libro, hoja, 0, columna1, UltimaFila, columna2);

        public IFont Font => this;

        public IInterior Interior => this;

        public bool Bold
        {
            set => Aplicar("negrita " + value, e =>
            {
                NPOI.SS.UserModel.IFont fuente = libro.Npoi.CreateFont();
                fuente.IsBold = value;
                e.SetFont(fuente);
            });
        }

        public System.Drawing.Color Color
        {
            set
            {
                short indice = libro.Npoi.GetCustomPalette().FindSimilarColor(value.R, value.G, value.B).Indexed;
                Aplicar("relleno " + indice, e => { e.FillForegroundColor = indice; e.FillPattern = FillPattern.SolidForeground; });
            }
        }

        /// <summary>Formato numérico de las celdas; en columnas completas vale también para lo que se escriba después.</summary>
        public string NumberFormat
        {
            set
            {
                short formato = libro.Npoi.CreateDataFormat().GetFormat(value);
                Aplicar("formato " + value, e => e.DataFormat = formato);
                if (fila1 == 0 && fila2 == UltimaFila)
                    for (int c = columna1; c <= columna2; c++)
                        hoja.SetDefaultColumnStyle(c, libro.Estilo(hoja.GetColumnStyle(c) ?? libro.Npoi.GetCellStyleAt(EstiloCelda), "formato " + value, e => e.DataFormat = formato));
            }
        }

        public void AutoFit()
        {
            for (int c = columna1; c <= columna2; c++) hoja.AutoSizeColumn(c);
        }

        /// <summary>Escribe los nombres de las columnas y debajo los renglones de la tabla, desde la celda superior izquierda.</summary>
        public void CopyFromDataTable(DataTable dataTable, Data.SetDataFlags flags)
        {
            for (int c = 0; c < dataTable.Columns.Count; c++) Celda(fila1, columna1 + c).SetCellValue(dataTable.Columns[c].ColumnName);
            for (int r = 0; r < dataTable.Rows.Count; r++)
                for (int c = 0; c < dataTable.Columns.Count; c++)
                {
                    object valor = dataTable.Rows[r][c];
                    if (valor == DBNull.Value) continue;
                    ICell celda = Celda(fila1 + 1 + r, columna1 + c);
                    if (valor is DateTime fecha)
                    {
                        string patron = libro.Cultura.DateTimeFormat.ShortDatePattern;
                        short formato = libro.Npoi.CreateDataFormat().GetFormat(patron);
                        celda.SetCellValue(fecha);
                        celda.CellStyle = libro.Estilo(celda.CellStyle, "formato " + patron, e => e.DataFormat = formato);
                    }
                    else if (valor is bool logico) celda.SetCellValue(logico);
                    else if (valor is byte || valor is short || valor is int || valor is long || valor is float || valor is double || valor is decimal) celda.SetCellValue(Convert.ToDouble(valor));
                    else celda.SetCellValue(Convert.ToString(valor, libro.Cultura));
                }
        }

        /// <summary>Celda de la hoja; una nueva toma el estilo de su columna, si lo tiene.</summary>
        private ICell Celda(int fila, int columna)
        {
            IRow renglon = hoja.GetRow(fila) ?? hoja.CreateRow(fila);
            ICell celda = renglon.GetCell(columna);
            if (celda == null)
            {
                celda = renglon.CreateCell(columna);
                ICellStyle estiloColumna = hoja.GetColumnStyle(columna);
                if (estiloColumna != null) celda.CellStyle = estiloColumna;
            }
            return celda;
        }

        /// <summary>Aplica un cambio de estilo a las celdas del rango, hasta la última fila escrita de la hoja.</summary>
        private void Aplicar(string clave, Action<ICellStyle> cambio)
        {
            for (int f = fila1; f <= Math.Min(fila2, hoja.LastRowNum); f++)
                for (int c = columna1; c <= columna2; c++)
                {
                    ICell celda = Celda(f, c);
                    celda.CellStyle = libro.Estilo(celda.CellStyle, clave, cambio);
                }
        }
    }
}

namespace SpreadsheetGear.Data
{
    public enum SetDataFlags { None }
}

// The code imports SpreadsheetGear.Styles without using any of its types: one empty internal type
// lets the using directive resolve.
namespace SpreadsheetGear.Styles { internal static class Importado { } }
