// Stand-in for Crystal Reports for .NET (CrystalDecisions.CrystalReports.Engine / .Shared, not served
// here): the base class of the generated report classes with the members they override or read.
// There is no report engine here: the .rpt is not loaded, so the report keeps no sections and no
// parameters.
using System.Collections.Generic;
using CrystalDecisions.Shared;

namespace CrystalDecisions.Shared
{
    public interface IParameterField { }
}

namespace CrystalDecisions.CrystalReports.Engine
{
    /// <summary>Reporte embebido: nombre del recurso .rpt y sus definiciones (vacías sin motor de reportes).</summary>
    public class ReportClass
    {
        public virtual string ResourceName { get; set; }
        public virtual bool NewGenerator { get; set; }
        public virtual string FullResourceName { get; set; }
        public ReportDefinition ReportDefinition { get; } = new ReportDefinition();
        public DataDefinition DataDefinition { get; } = new DataDefinition();
    }

    public class ReportDefinition
    {
        public List<Section> Sections { get; } = new List<Section>();
    }

    public class DataDefinition
    {
        public List<IParameterField> ParameterFields { get; } = new List<IParameterField>();
    }

    public class Section { }
}
