/*
 * Wraps the embedded ReportComparativoClientes.rpt layout in a typed ReportClass. It fixes the
 * resource names the base class loads and gives positional access to five sections and four
 * parameters of the loaded definition.
 */
using System.ComponentModel;

using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Resources
{
	public class ReportComparativoClientes : ReportClass
	{
		/// <summary>
		/// The empty setter discards any assignment, so the resource name can't be redirected
		/// through this property.
		/// </summary>
		public override string ResourceName
		{
			get { return "ReportComparativoClientes.rpt"; }
			set { }
		}
		public override bool NewGenerator
		{
			get { return true; }
			set { }
		}
		public override string FullResourceName
		{
			// Differs from ResourceName only by its dotted prefix, and assignments are dropped
			// here too.
			get { return "AuditaNETCore.Report.ReportComparativoClientes.rpt"; }
			set { }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section ReportHeaderSection1
		{
			// Sections are read at indices 0 to 4 in the order report header, page header, detail,
			// report footer, page footer, and these indices must keep matching the .rpt's own
			// section order.
			get {return this.ReportDefinition.Sections[0];}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.CrystalReports.Engine.Section PageHeaderSection1
		{
			get {return this.ReportDefinition.Sections[1];}
		}
		
		/// <summary>
		/// The two attributes are listed in the other order here, which changes nothing: the
		/// property is still hidden from browsing and serialization.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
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

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public CrystalDecisions.Shared.IParameterField Parameter_pInit1
		{
			// Parameters come as two pairs, pInit1 and pFin1 at 0 and 1, then pInit2 and pFin2 at
			// 2 and 3. Each property returns whatever field sits at its position, so reordering
			// parameters in the .rpt would swap the fields callers fill.
			get { return DataDefinition.ParameterFields[0]; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.Shared.IParameterField Parameter_pFin1
		{
			get { return DataDefinition.ParameterFields[1]; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public CrystalDecisions.Shared.IParameterField Parameter_pInit2
		{
			get { return DataDefinition.ParameterFields[2]; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CrystalDecisions.Shared.IParameterField Parameter_pFin2
		{
			get { return DataDefinition.ParameterFields[3]; }
		}
	}
}
