/*
 * Wraps an embedded Crystal Reports layout in a typed ReportClass. Three overridden properties
 * name the .rpt resource for the base class, and their setters drop any value assigned. The
 * remaining properties are shortcuts into the loaded definition, which read
 * ReportDefinition.Sections and DataDefinition.ParameterFields by fixed position. Their results
 * therefore follow the order of sections and parameters inside the .rpt, not the numbers in the
 * property names.
 */
using System.ComponentModel;

using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Resources
{
	public class ReciboAuditanetRPT_V12_3 : ReportClass
	{
		/// <summary>
		/// The setter is empty, so assigning ResourceName has no effect and the getter keeps
		/// returning the fixed file name.
		/// </summary>
		public override string ResourceName
		{
			get { return "ReciboAuditanetRPT_V12_3.rpt"; }
			set { }
		}
		/// <summary>
		/// Returns true whatever is assigned, because the setter discards its value.
		/// </summary>
		public override bool NewGenerator
		{
			get { return true; }
			set { }
		}
		/// <summary>
		/// Puts a dotted prefix ahead of the same file name that ResourceName returns, and also
		/// ignores assignments.
		/// </summary>
		public override string FullResourceName
		{
			get { return "AuditaNETCore.Report.ReciboAuditanetRPT_V12_3.rpt"; }
			set { }
		}

		/// <summary>
		/// Browsable(false) hides the accessor from a property grid, and Hidden keeps designer
		/// serialization from writing it out; every accessor below repeats the pair.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section ReportHeaderSection3
		{
			// Names don't follow positions: ReportHeaderSection3 reads slot 0 while
			// ReportHeaderSection1 reads slot 1, so pick accessors by index, not by the number in
			// the name.
			get {return this.ReportDefinition.Sections[0];}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section ReportHeaderSection1
		{
			get {return this.ReportDefinition.Sections[1];}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section ReportHeaderSection2
		{
			get {return this.ReportDefinition.Sections[2];}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section PageHeaderSection4
		{
			// Index 3 is the only page header read here; slots 4 through 12 that follow are all
			// detail sections.
			get {return this.ReportDefinition.Sections[3];}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section DetailSection6
		{
			// Detail accessors cover indices 4 to 12 in name order 6, 4, 3, 2, 1, 5, 9, 8, 7, and
			// inserting a section in the .rpt would shift every later property onto a different
			// section.
			get {return this.ReportDefinition.Sections[4];}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section DetailSection4
		{
			get {return this.ReportDefinition.Sections[5];}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section DetailSection3
		{
			get {return this.ReportDefinition.Sections[6];}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section DetailSection2
		{
			get {return this.ReportDefinition.Sections[7];}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section DetailSection1
		{
			get {return this.ReportDefinition.Sections[8];}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section DetailSection5
		{
			get {return this.ReportDefinition.Sections[9];}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section DetailSection9
		{
			get {return this.ReportDefinition.Sections[10];}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section DetailSection8
		{
			get {return this.ReportDefinition.Sections[11];}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section DetailSection7
		{
			get {return this.ReportDefinition.Sections[12];}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section ReportFooterSection3
		{
			// Report footers take indices 13 to 16, again out of name order (3, 1, 2, 4).
			get {return this.ReportDefinition.Sections[13];}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section ReportFooterSection1
		{
			get {return this.ReportDefinition.Sections[14];}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section ReportFooterSection2
		{
			get {return this.ReportDefinition.Sections[15];}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section ReportFooterSection4
		{
			get {return this.ReportDefinition.Sections[16];}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section PageFooterSection1
		{
			// Index 17 is the last slot read, with the page footer placed after all report
			// footers.
			get {return this.ReportDefinition.Sections[17];}
		}

		[Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.Shared.IParameterField Parameter_gMaestraIds
		{
			// The only parameter exposed is found at position 0 of ParameterFields, so a parameter
			// added ahead of it in the .rpt would be returned here instead.
			get { return DataDefinition.ParameterFields[0]; }
		}
	}
}
