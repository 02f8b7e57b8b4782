using System.Windows.Forms;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core
{
    /// <summary>
    /// Forma de espera que se muestra mientras se instala la estructura del programa.
    /// </summary>
    public class WaitForm1 : Form
    {
    }
}
