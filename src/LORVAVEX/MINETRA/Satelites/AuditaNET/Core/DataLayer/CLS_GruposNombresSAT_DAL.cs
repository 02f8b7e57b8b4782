/*
 * Derives a SAT variant of the Guardata names-group data layer. Only the book name and the
 * field-name set the inherited code reads are overridden.
 */
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer
{
  public class CLS_GruposNombresSAT_DAL : Guardata.Core.DataLayer.CLS_GruposNombresDAL
  {
      /// <summary>
      /// Created once per DAL instance and handed out by FieldName.
      /// </summary>
      private CLS_GruposNombresSATFieldNames FF_FieldName = new CLS_GruposNombresSATFieldNames();

      public CLS_GruposNombresSAT_DAL() : base()
      {
      }

      public override string BookName
      {
          get
          {
              // This name is fixed and does not use base.BookName, unlike the comprobantes
              // variant.
              return "GruposNombresSAT";
          }
      }

      public override CLS_GruposNombresInfo.FieldNames FieldName
      {
          get
          {
              return FF_FieldName;
          }
      }
  }
}
