/*
 * Wraps the embedded ReportComparativoSuppliers.rpt layout in a typed ReportClass. It has the same
 * shape as ReportComparativoClientes: fixed resource names with setters that discard values, five
 * positional section accessors and four positional parameter accessors.
 */
using System.ComponentModel;

using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Resources
{
	public class ReportComparativoSuppliers : ReportClass
	{
		/// <summary>
		/// Assignments are ignored, so this getter returns the same file name every time.
		/// </summary>
		public override string ResourceName
		{
			get { return "ReportComparativoSuppliers.rpt"; }
			set { }
		}
		public override bool NewGenerator
		{
			get { return true; }
			set { }
		}
		public override string FullResourceName
		{
			// The prefixed path is what distinguishes this resource from the clients variant; the
			// empty setter drops any new value.
			get { return "AuditaNETCore.Report.ReportComparativoSuppliers.rpt"; }
			set { }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section ReportHeaderSection1
		{
			// Slots 0 to 4 map to report header, page header, detail, report footer and page
			// footer, matching the clients report index for index.
			get {return this.ReportDefinition.Sections[0];}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section PageHeaderSection1
		{
			get {return this.ReportDefinition.Sections[1];}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section DetailSection1
		{
			get {return this.ReportDefinition.Sections[2];}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section ReportFooterSection1
		{
			get {return this.ReportDefinition.Sections[3];}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section PageFooterSection1
		{
			get {return this.ReportDefinition.Sections[4];}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.Shared.IParameterField Parameter_pInit1
		{
			// The parameter layout copies the clients report: begin and end pairs at 0–1 and 2–3,
			// all looked up by position rather than by name.
			get { return DataDefinition.ParameterFields[0]; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public CrystalDecisions.Shared.IParameterField Parameter_pFin1
		{
			get { return DataDefinition.ParameterFields[1]; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public CrystalDecisions.Shared.IParameterField Parameter_pInit2
		{
			// If the .rpt drops or reorders a parameter, this index and the ones after it would
			// point at a different field or past the end of the collection.
			get { return DataDefinition.ParameterFields[2]; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public CrystalDecisions.Shared.IParameterField Parameter_pFin2
		{
			get { return DataDefinition.ParameterFields[3]; }
		}
	}
}
