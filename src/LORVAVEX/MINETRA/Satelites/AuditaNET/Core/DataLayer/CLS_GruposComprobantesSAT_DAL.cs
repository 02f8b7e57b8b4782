/*
 * Derives a SAT variant of the Guardata comprobantes-group data layer. Only the book name and the
 * field-name set change; the inherited code reads both through these overrides.
 */
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer
{
  public class CLS_GruposComprobantesSAT_DAL : Guardata.Core.DataLayer.CLS_GruposComprobantesDAL
  {
      /// <summary>
      /// One field-name object is created per DAL instance, and every FieldName read returns that
      /// same object.
      /// </summary>
      private CLS_GruposComprobantesSATFieldNames FF_FieldName = new CLS_GruposComprobantesSATFieldNames();

      public CLS_GruposComprobantesSAT_DAL() : base()
      {
      }

      public override string BookName
      {
          get
          {
              // Builds on the base name instead of replacing it, so a base name B becomes B_SAT.
              return string.Format("{0}_SAT",  base.BookName);
          }
      }

      public override CLS_GruposComprobantesInfo.FieldNames FieldName
      {
          get
          {
              return FF_FieldName;
          }
      }
  } 
}
