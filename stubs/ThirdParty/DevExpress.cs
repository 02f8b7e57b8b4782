// Stand-in for DevExpress WinForms (not served here): the SplashScreenManager, ProgressBarControl and
// ComboBoxEdit members the code calls, on plain Windows Forms, and one type for each DevExpress
// namespace the code only imports. The wait form is stored, not shown: no message loop is needed,
// so the same code runs under the scheduler and the console.
using System;
using System.Windows.Forms;

namespace DevExpress.XtraSplashScreen
{
    /// <summary>
    /// Administrador del formulario de espera: guarda si está visible y su última descripción; no
    /// abre ventana alguna.
    /// </summary>
    public class SplashScreenManager
    {
        /// <summary>Administrador del formulario abierto con ShowForm; null tras CloseForm.</summary>
        public static SplashScreenManager Default { get; private set; }

        public bool IsSplashFormVisible { get; private set; }

        /// <summary>Última descripción puesta con SetWaitFormDescription.</summary>
        public string Descripcion { get; private set; }

        /// <summary>Abre el formulario de espera; si ya hay uno abierto, lanza o no según el último parámetro.</summary>
        public static void ShowForm(Form parentForm, Type splashFormType, bool useFadeIn, bool useFadeOut, bool throwExceptionIfAlreadyOpened)
        {
            if (Default != null && Default.IsSplashFormVisible)
            {
                if (throwExceptionIfAlreadyOpened) throw new InvalidOperationException("Splash form has already been opened.");
                return;
            }
            Default = new SplashScreenManager { IsSplashFormVisible = true };
        }

        /// <summary>Cierra el formulario abierto con ShowForm; lanza si no hay ninguno.</summary>
        public static void CloseForm()
        {
            if (Default == null || !Default.IsSplashFormVisible) throw new InvalidOperationException("Splash form is not opened.");
            Default.IsSplashFormVisible = false;
            Default = null;
        }

        public void ShowWaitForm() { IsSplashFormVisible = true; }

        public void CloseWaitForm() { IsSplashFormVisible = false; }

        public void SetWaitFormDescription(string description) { Descripcion = description; }
    }
}

namespace DevExpress.XtraEditors
{
    /// <summary>Barra de progreso: EditValue (porcentaje) se lleva a Value, dentro de Minimum..Maximum.</summary>
    public class ProgressBarControl : ProgressBar
    {
        private object editValue;

        public object EditValue
        {
            get { return editValue; }
            set
            {
                editValue = value;
                Value = (int)Math.Max(Minimum, Math.Min(Maximum, Convert.ToDouble(value)));
            }
        }
    }

    /// <summary>Lista desplegable; Properties.Items son los elementos del ComboBox.</summary>
    public class ComboBoxEdit : ComboBox
    {
        public ComboBoxEdit() { Properties = new Repository.RepositoryItemComboBox(Items); }

        public Repository.RepositoryItemComboBox Properties { get; }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>Propiedades de ComboBoxEdit: sus elementos.</summary>
    public class RepositoryItemComboBox
    {
        internal RepositoryItemComboBox(ComboBox.ObjectCollection items) { Items = items; }

        public ComboBox.ObjectCollection Items { get; }
    }
}

// Namespaces the code imports without using any of their types: each holds one empty internal type
// so that the using directive resolves.
namespace DevExpress.LookAndFeel { internal static class Importado { } }
namespace DevExpress.Utils.Layout { internal static class Importado { } }
namespace DevExpress.XtraEditors.DXErrorProvider { internal static class Importado { } }
