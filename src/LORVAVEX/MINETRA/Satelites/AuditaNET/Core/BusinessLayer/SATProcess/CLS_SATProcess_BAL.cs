/*
 * Runs an embedded SQL script against the book connection string to create the SAT process tables.
 * It also checks whether an XML file can be read into non-empty text and have its addenda node
 * removed.
 */
using System.Text;
using LORVAVEX.PROCNASA;
using LORVAVEX.MINETRA.CoreFoundation.Common;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATProcess
{
	public class CLS_SATProcess_BAL
	{
		public void CreateTablesSATProcess()
		{
			try
			{
				// Any exception from the script is caught, so this method returns normally whether
				// or not the tables were created.
				CoreFoundation.Common.DataLayer.DataAccess.SQL.SQLDisconectedSchema.ExecuteNonQuery( LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties.Resources.script_SATProcessTABLES,LORVAVEX.PROCNASA.GLOBAL.CONFIG.CONN_STRING_BOOK);
			}
			catch
			{

			}
			finally 
			{
			}
		}

		public static bool IsXMLValid(string FullFileName)
		{
			try
			{
				LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.CLS_ComprobanteInfo voComprobanteInfo = new LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.CLS_ComprobanteInfo();

				LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer.CLS_IoXMLBAL voioXML = new LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer.CLS_IoXMLBAL();

				voComprobanteInfo.CFDXML = voioXML.ReadTextFile(FullFileName, (Encoding)null);

				// An empty or null read counts as invalid. Any exception while reading or removing
				// the addenda also makes the method return false.
				if (!string.IsNullOrEmpty(voComprobanteInfo.CFDXML))
					voioXML.RemoveAddendaNode(voComprobanteInfo);
				else
					return false; 

				return true;
			}
			catch
			{
				return false;
			}
			finally
			{ 
			}
		} 
	}
}
