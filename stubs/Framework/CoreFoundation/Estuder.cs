// Stand-in for the host platform's Estuder assemblies (LORVAVEX.MINETRA.CoreFoundation.Estuder) and
// the host's menu, ribbon, task-list and option-type configuration: the client configuration (mail
// and proxy settings, start option, background image) and e-mail templates are kept in the registry
// table EBOOK_ELEMENTOS; menus and the ribbon are stored, not shown. The SAT-list (articles 69/69-B)
// configuration entity is filled by the add-on from its own settings.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.Estuder.EntityObjects;

namespace LORVAVEX.MINETRA.CoreFoundation.Estuder.EntityObjects
{
    /// <summary>Tipos de opcion que ejecuta un boton.</summary>
    public static class CLS_OptionTypeInfo
    {
        public enum eConsoftElement { None, eClassic, eProcnasa, eImpresiones, Reporte, PlantillaOrigen }
        public enum eMinetraElement { Report, BusinessLogic }
    }

    /// <summary>Configuracion del cliente: correo (SMTP), proxy, administrador y opcion de inicio.</summary>
    public class CLS_EstuderConfigurationInfo
    {
        public string AdministratorEmail { get; set; }
        public string SmtpServer { get; set; }
        public int SmtpPort { get; set; }
        public string SmtpLogin { get; set; }
        public string SmtpPass { get; set; }
        public bool SmtpSSL { get; set; }
        public string ProxyServer { get; set; }
        public int ProxyPort { get; set; }
        public string ProxyLogin { get; set; }
        public string ProxyPass { get; set; }
        public string ProxyDomain { get; set; }
        /// <summary>Id de la opcion de menu con la que inicia el host.</summary>
        public int OptionTypeId { get; set; }
        public string BackgroundImage { get; set; }
    }

    /// <summary>Columnas del libro de las listas del SAT (articulos 69 y 69-B).</summary>
    public static class CLS_FieldNames
    {
        public const string Col_01Codigo = "01Codigo";
        public const string Col_01GlobalId = "01GlobalId";
        public const string Col_02NPROVEEDOR = "02NPROVEEDOR";
        public const string Col_03Codigo = "03Codigo";
        public const string Col_03Payment_No = "03Payment_No";
        public const string Col_04ID_CONTRIBUYENTE = "04ID_CONTRIBUYENTE";
        public const string Col_04Payment_Amount = "04Payment_Amount";
        public const string Col_05RAZON_SOCIAL = "05RAZON_SOCIAL";
        public const string Col_05Supplier = "05Supplier";
        public const string Col_06PERSONA = "06PERSONA";
        public const string Col_06Performance_Date = "06Performance_Date";
        public const string Col_07NOMBRE = "07NOMBRE";
        public const string Col_07UUID = "07UUID";
        public const string Col_08Inactivo = "08Inactivo";
        public const string Col_08NPROVEEDOR = "08NPROVEEDOR";
        public const string Col_08RFC = "08RFC";
        public const string Col_09Currency = "09Currency";
        public const string Col_09TIPO = "09TIPO";
        public const string Col_10Exchange_Rate = "10Exchange_Rate";
        public const string Col_13Forma_Pago_Descripcion = "13Forma_Pago_Descripcion";
        public const string Col_14FECHA_INICIAL = "14FECHA_INICIAL";
        public const string Col_16FECHA = "16FECHA";
        public const string Col_18FECHA_DOF = "18FECHA_DOF";
        public const string Col_19LOCALIZATION_FISCAL = "19LOCALIZATION_FISCAL";
        public const string Col_20FECHA_VALIDA_RFC = "20FECHA_VALIDA_RFC";
        public const string Col_21FECHA_ACTUAL_SAT = "21FECHA_ACTUAL_SAT";
        public const string Col_22FECHA_ACTUAL_SYSTEM = "22FECHA_ACTUAL_SYSTEM";
        public const string Col_23ES_ARTICULO_69 = "23ES_ARTICULO_69";
        public const string Col_24URL = "24URL";
        public const string Col_25ESTATUS_INVESTIGACION = "25ESTATUS_INVESTIGACION";
        public const string Col_26ACTIVIDAD_ECONOMICA = "26ACTIVIDAD_ECONOMICA";
        public const string Col_27MENSAJE = "27MENSAJE";
        public const string Col_28NrVII = "28NrVII";
        public const string Col_29NRSEN = "29NRSEN";
        public const string Col_30TIPO = "30TIPO";
        public const string Col_34INACTIVO = "34INACTIVO";
        public const string Col_41SituacionContribuyente = "41SituacionContribuyente";
        public const string Col_42NOMBRE_CONTRIBUYENTE_PRODUCCION = "42NOMBRE_CONTRIBUYENTE_PRODUCCION";
        public const string Col_43SITUACION_CONTRIBUYENTE_PRODUCCION = "43SITUACION_CONTRIBUYENTE_PRODUCCION";
        public const string Col_44CONTRIBUYENTE_PRODUCCION = "44CONTRIBUYENTE_PRODUCCION";
        public const string Col_46FECHA_RESULTADO_PRODUCCION = "46FECHA_RESULTADO_PRODUCCION";
        public const string Col_47NRVII = "47NRVII";
        public const string Col_48FECHA_ENLISTA_PROVEEDIO = "48FECHA_ENLISTA_PROVEEDIO";
        public const string Col_49FECHA_CONTRIBUYENTE_DEFINITIVO = "49FECHA_CONTRIBUYENTE_DEFINITIVO";
        public const string Col_50FECHA_PUBLICACION_SAT = "50FECHA_PUBLICACION_SAT";
        public const string Col_51NOMBRE_TODOS_CONTRIBUYENTE_DESVIRTUADO = "51NOMBRE_TODOS_CONTRIBUYENTE_DESVIRTUADO";
        public const string Col_52TODOS_CONTRIBUYENTE_DESVIRTUADO = "52TODOS_CONTRIBUYENTE_DESVIRTUADO";
        public const string Col_53NOMBRE_TODOS_CONTRIBUYENTE_SENTENCIAS = "53NOMBRE_TODOS_CONTRIBUYENTE_SENTENCIAS";
        public const string Col_54FECHA_PUBLICACION_ART69 = "54FECHA_PUBLICACION_ART69";
        public const string Col_55Articulo69_ORIGEN = "55Articulo69_ORIGEN";
        public const string Col_56DOF_RELACIONADO = "56DOF_RELACIONADO";
        /// <summary>Filtros (DataTable.Select) del resumen de la carga: listas del articulo 69-B y del 69.</summary>
        public const string Col_82Nuevos_Validados = "Articulo = '69-B'";
        public const string Col_85Nuevos_Validados = "Articulo = '69'";
    }

    /// <summary>Configuracion de la carga de las listas del SAT (articulos 69 y 69-B): direccion de cada
    /// lista, paginas de los catalogos, carpeta temporal y correos que reciben el resumen.</summary>
    public class CLS_ConfigListasNegrasInfo
    {
        /// <summary>Listas a descargar: archivo|tabla|articulo|propiedad con la direccion de descarga.</summary>
        public const string Title_Cancelado = "Cancelados.csv|Cancelados|69|Cancelados";
        public const string Title_RetornoInversiones = "RetornoInversiones.csv|RetornoInversiones|69|RetornoInversiones";
        public const string Title_Exigible = "Exigibles.csv|Exigibles|69|Exigibles";
        public const string Title_CondonadosMultas = "CondonadosMultas.csv|CondonadosMultas|69|CondonadosMultas";
        public const string Title_CondonadosRecargos = "CondonadosRecargos.csv|CondonadosRecargos|69|CondonadosRecargos";
        public const string Title_Eliminado = "Eliminados.csv|Eliminados|69|Eliminados";
        public const string Title_Sentencia = "Sentencias.csv|Sentencias|69|Sentencias";
        public const string Title_FirmePVA = "Firmes.csv|Firmes|69|Firmes";
        public const string Title_NoLocalizado = "NoLocalizados.csv|NoLocalizados|69|NoLocalizados";
        public const string Title_EmpresaSentencia = "SentenciasFavorables.csv|SentenciasFavorables|69-B|SentenciasFavorables";
        public const string Title_Desvirtuado = "Desvirtuados.csv|Desvirtuados|69-B|Desvirtuados";
        public const string Title_Definitivo = "Definitivos.csv|Definitivos|69-B|Definitivos";
        public const string Title_Presunto = "Presuntos.csv|Presuntos|69-B|Presuntos";

        public string Listado69 { get; set; }
        public string Listado69B { get; set; }
        public string Cancelados { get; set; }
        public string CondonadosMultas { get; set; }
        public string CondonadosConcursoMercantil { get; set; }
        public string CondonadosRecargos { get; set; }
        public string CondonadosDecreto { get; set; }
        public string RetornoInversiones { get; set; }
        public string Exigibles { get; set; }
        public string Firmes { get; set; }
        public string NoLocalizados { get; set; }
        public string Sentencias { get; set; }
        public string Eliminados { get; set; }
        public string Definitivos { get; set; }
        public string Desvirtuados { get; set; }
        public string Presuntos { get; set; }
        public string SentenciasFavorables { get; set; }
        /// <summary>Paginas de los catalogos 69 y 69-B (de ellas se lee la fecha de actualizacion).</summary>
        public string URLCatalogo69 { get; set; }
        public string URLCatalogo69B { get; set; }
        public string TemporalPath { get; set; }
        /// <summary>Correos separados por ';' (el primero es el remitente).</summary>
        public string EmailArticulo69 { get; set; }

        /// <summary>Carpeta Descargas dentro de la temporal (la crea), con separador final.</summary>
        public string DescargasPath
        {
            get { return Directory.CreateDirectory(Path.Combine(TemporalPath, "Descargas")).FullName + Path.DirectorySeparatorChar; }
        }
    }

    /// <summary>Plantilla de correo.</summary>
    public class CLS_EmailTemplateInfo
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string EmailSender { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
    }

    /// <summary>Menu (carpeta u opcion) del host.</summary>
    public class CLS_MenuInfo
    {
        public int Id { get; set; }
        public int ParentId { get; set; }
        public string OptionName { get; set; }
        public string ProgramCode { get; set; }
    }

    /// <summary>Opcion de menu: lo que ejecuta.</summary>
    public class CLS_MenuOptionInfo
    {
        public int MenuId { get; set; }
        public int ItemType { get; set; }
        public string ShortDescription { get; set; }
        public string LongDescription { get; set; }
        public string FileFullPath { get; set; }
        public string Parameters { get; set; }
    }

    /// <summary>Elemento de la listonera: pagina (0), grupo (1) u opcion (2).</summary>
    public class CLS_RibbonConfigurationInfo
    {
        public int Id { get; set; }
        public int ParentId { get; set; }
        public string Descripcion { get; set; }
        public int ItemType { get; set; }
        public int MenuOptionId { get; set; }
        public int Order { get; set; }
        public string ProgramCode { get; set; }
    }

    /// <summary>Lista de tareas.</summary>
    public class CLS_TaskListInfo
    {
        public int Id { get; set; }
        public string Code { get; set; }
    }

    /// <summary>Tarea de una lista.</summary>
    public class CLS_TaskItemInfo
    {
        public int ItemTypeId { get; set; }
        public string ItemParam { get; set; }
        public string ItemDescription { get; set; }
    }
}

namespace LORVAVEX.MINETRA.CoreFoundation.Estuder.BusinessLayer
{
    /// <summary>Configuracion del cliente (un solo registro).</summary>
    public class CLS_ClientConfiguration
    {
        public CLS_EstuderConfigurationInfo GetConfig()
        {
            return Elementos.Buscar<CLS_EstuderConfigurationInfo>("CONFIGURACION", null, null, null).FirstOrDefault() ?? new CLS_EstuderConfigurationInfo();
        }

        public void Save(CLS_EstuderConfigurationInfo config)
        {
            DataRow row = Elementos.Fila("CONFIGURACION", null);
            Elementos.Guardar("CONFIGURACION", 0, null, config, row == null ? 0 : Convert.ToInt32(row["Id"]));
        }

        /// <summary>Id de la opcion de menu de inicio.</summary>
        public int GetOptionType()
        {
            return GetConfig().OptionTypeId;
        }

        /// <summary>Registra la imagen de fondo del host.</summary>
        public void InstallBackgroundImage(string fileName)
        {
            CLS_EstuderConfigurationInfo config = GetConfig();
            config.BackgroundImage = fileName;
            Save(config);
        }
    }
}

namespace LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer
{
    /// <summary>Plantillas de correo.</summary>
    public class CLS_EmailTemplate
    {
        /// <summary>Plantilla por nombre, o null.</summary>
        public CLS_EmailTemplateInfo GetEmailTemplate(string name)
        {
            return Elementos.Buscar<CLS_EmailTemplateInfo>("CORREO", name, null, null).FirstOrDefault();
        }

        /// <summary>Guarda (alta o cambio por nombre) la plantilla; regresa su Id.</summary>
        public int Save(CLS_EmailTemplateInfo template)
        {
            DataRow row = Elementos.Fila("CORREO", template.Name);
            return Elementos.Guardar("CORREO", 0, template.Name, template, row == null ? 0 : Convert.ToInt32(row["Id"]));
        }
    }

    /// <summary>Tipos de opcion de menu (ensamblado, lista de tareas, integrador, ...).</summary>
    public class CLS_OptionType
    {
        /// <summary>Id del tipo con ese nombre; lo da de alta si no existe.</summary>
        public int GetId(string name)
        {
            DataRow row = Elementos.Fila("TIPO_OPCION", name);
            return row != null ? Convert.ToInt32(row["Id"]) : Elementos.Guardar("TIPO_OPCION", 0, name, name, 0);
        }
    }

    /// <summary>Menus del host.</summary>
    public class CLS_MENU
    {
        public List<CLS_MenuInfo> FindBy(CLS_MenuInfo filter)
        {
            return Elementos.Filtrar("MENU", filter, (m, id) => m.Id = id);
        }

        /// <summary>Crea una carpeta de menu; regresa su Id.</summary>
        public int CreateMenuItem(int parentId, string caption, string description, string programCode)
        {
            return CreateMenuItem(new CLS_MenuInfo { ParentId = parentId, OptionName = caption, ProgramCode = programCode }, null);
        }

        /// <summary>Crea un menu y, si se da, su opcion; regresa el Id del menu.</summary>
        public int CreateMenuItem(CLS_MenuInfo menu, CLS_MenuOptionInfo option)
        {
            menu.Id = Elementos.Guardar("MENU", menu.ParentId, menu.OptionName, menu, 0);
            if (option != null)
            {
                option.MenuId = menu.Id;
                Elementos.Guardar("MENU_OPCION", menu.Id, option.ShortDescription, option, 0);
            }
            return menu.Id;
        }

        /// <summary>Crea una opcion de menu que abre el elemento optionId del tipo indicado.</summary>
        public int CreateMenuOption(int parentId, string caption, string description, string optionType, int optionId, byte[] icon, string urlDocumentation, string programCode)
        {
            return CreateMenuOption(parentId, caption, description, optionType, null, optionId.ToString(), icon, urlDocumentation, programCode);
        }

        /// <summary>Crea una opcion de menu que ejecuta un ensamblado con sus parametros; regresa el Id del menu.</summary>
        public int CreateMenuOption(int parentId, string caption, string description, string optionType, string assemblyPath, string parameters, byte[] icon, string urlDocumentation, string programCode)
        {
            return CreateMenuItem(new CLS_MenuInfo { ParentId = parentId, OptionName = caption, ProgramCode = programCode },
                new CLS_MenuOptionInfo { ItemType = new CLS_OptionType().GetId(optionType), ShortDescription = caption, LongDescription = description, FileFullPath = assemblyPath, Parameters = parameters });
        }
    }

    /// <summary>Opciones de menu.</summary>
    public class CLS_MENU_FILE
    {
        public List<CLS_MenuOptionInfo> FindBy(CLS_MenuOptionInfo filter, bool withIcon)
        {
            return Elementos.Filtrar("MENU_OPCION", filter, null);
        }

        /// <summary>Opcion del menu con ese Id, o null.</summary>
        public CLS_MenuOptionInfo GetMenuOption(int menuId)
        {
            return Elementos.Buscar<CLS_MenuOptionInfo>("MENU_OPCION", null, menuId, null).FirstOrDefault();
        }
    }

    /// <summary>Lista de tareas con sus elementos.</summary>
    public class CLS_TaskList
    {
        public CLS_TaskList() { }

        /// <summary>Carga la lista con ese Id.</summary>
        public CLS_TaskList(int id)
        {
            CLS_TaskList stored = Elementos.Obtener<CLS_TaskList>(id, (t, i) => t.Id = i);
            if (stored == null)
                return;
            Id = id;
            Code = stored.Code;
            Name = stored.Name;
            Description = stored.Description;
            IsSilenceMode = stored.IsSilenceMode;
            ListDetail = stored.ListDetail;
        }

        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsSilenceMode { get; set; }
        public List<CLS_TaskItemInfo> ListDetail { get; set; }

        public List<CLS_TaskListInfo> FindBy(CLS_TaskListInfo filter)
        {
            return Elementos.Filtrar("TAREAS", new CLS_TaskList { Id = filter.Id, Code = filter.Code }, (t, i) => t.Id = i)
                .Select(t => new CLS_TaskListInfo { Id = t.Id, Code = t.Code }).ToList();
        }

        /// <summary>Guarda la lista; regresa su Id.</summary>
        public int SaveTaskList()
        {
            return Id = Elementos.Guardar("TAREAS", 0, Code, this, Id);
        }
    }

    /// <summary>Listonera (ribbon) del host.</summary>
    public class CLS_RibbonConfiguration
    {
        private const string Tipo = "LISTONERA";

        private List<CLS_RibbonConfigurationInfo> Items()
        {
            return Elementos.Buscar<CLS_RibbonConfigurationInfo>(Tipo, null, null, (r, id) => r.Id = id);
        }

        private int Guardar(CLS_RibbonConfigurationInfo item)
        {
            return item.Id = Elementos.Guardar(Tipo, item.ParentId, item.Descripcion, item, item.Id);
        }

        /// <summary>Elementos de la listonera: Id, Descripcion, ParentId, ItemType, MenuOptionId, Order, ProgramCode.</summary>
        public DataTable GetSimpleTable()
        {
            DataTable table = new DataTable("Ribbon");
            foreach (string column in new[] { "Id", "Descripcion", "ParentId", "ItemType", "MenuOptionId", "Order", "ProgramCode" })
                table.Columns.Add(column, column == "Descripcion" || column == "ProgramCode" ? typeof(string) : typeof(int));
            foreach (var item in Items())
                table.Rows.Add(item.Id, item.Descripcion, item.ParentId, item.ItemType, item.MenuOptionId, item.Order, item.ProgramCode);
            return table;
        }

        /// <summary>Opciones de menu: Id (del menu) y Descripcion.</summary>
        public DataTable GetOptionMenu()
        {
            DataTable table = new DataTable("Options");
            table.Columns.Add("Id", typeof(int));
            table.Columns.Add("Descripcion", typeof(string));
            foreach (var option in Elementos.Buscar<CLS_MenuOptionInfo>("MENU_OPCION", null, null, null))
                table.Rows.Add(option.MenuId, option.ShortDescription);
            return table;
        }

        public int InsertParent(CLS_RibbonConfigurationInfo item)
        {
            item.Id = 0;
            return Guardar(item);
        }

        public void InsertChild(CLS_RibbonConfigurationInfo item)
        {
            item.Id = 0;
            Guardar(item);
        }

        /// <summary>Pagina del programa (la crea si falta); regresa su Id.</summary>
        public int RibbonAddPage(string caption, string programCode)
        {
            var page = Items().FirstOrDefault(i => i.ItemType == 0 && i.ParentId == 0 && i.Descripcion == caption);
            return page != null ? page.Id : Guardar(new CLS_RibbonConfigurationInfo { Descripcion = caption, ProgramCode = programCode });
        }

        /// <summary>Grupo de la pagina en la posicion indicada (lo crea si falta); regresa su Id.</summary>
        public int RibbonAddGroup(int pageId, int order, string caption, string programCode)
        {
            var group = Items().FirstOrDefault(i => i.ParentId == pageId && i.ItemType == 1 && i.Descripcion == caption) ?? new CLS_RibbonConfigurationInfo { ParentId = pageId, ItemType = 1, Descripcion = caption };
            group.Order = order;
            group.ProgramCode = programCode;
            return Guardar(group);
        }

        /// <summary>Agrega al grupo las opciones de menu con esos nombres que no tenga.</summary>
        public void RibbonAddItems(int groupId, List<string> options, string programCode)
        {
            var items = Items().Where(i => i.ParentId == groupId).ToList();
            var menu = Elementos.Buscar<CLS_MenuOptionInfo>("MENU_OPCION", null, null, null);
            foreach (string caption in options)
            {
                var option = menu.FirstOrDefault(o => o.ShortDescription == caption);
                if (option != null && !items.Any(i => i.Descripcion == caption))
                    Guardar(new CLS_RibbonConfigurationInfo { ParentId = groupId, ItemType = 2, Descripcion = caption, MenuOptionId = option.MenuId, Order = options.IndexOf(caption), ProgramCode = programCode });
            }
        }

        /// <summary>Quita del grupo las opciones que no estan en la lista.</summary>
        public void RibbonRemoveMissingItems(int groupId, List<string> options)
        {
            foreach (var item in Items().Where(i => i.ParentId == groupId && !options.Contains(i.Descripcion)))
                Elementos.Borrar(item.Id);
        }

        /// <summary>Quita los grupos de la pagina que no tienen opciones.</summary>
        public void RibbonRemoveEmptyGroups(int pageId)
        {
            var items = Items();
            foreach (var group in items.Where(i => i.ParentId == pageId && !items.Any(c => c.ParentId == i.Id)))
                Elementos.Borrar(group.Id);
        }

        /// <summary>Quita de la pagina el grupo obsoleto con ese nombre.</summary>
        public void RibbonCleanObsoleteGroup(int pageId, string caption, string programCode)
        {
            foreach (var group in Items().Where(i => i.ParentId == pageId && i.Descripcion == caption))
                Elementos.Borrar(group.Id);
        }

        /// <summary>Asigna el codigo de programa a los grupos de la pagina.</summary>
        public void RibbonFixGroupProgramCode(int pageId, string programCode)
        {
            foreach (var group in Items().Where(i => i.ParentId == pageId && i.ProgramCode != programCode))
            {
                group.ProgramCode = programCode;
                Guardar(group);
            }
        }
    }
}
