/*
 * Fills in the CLS_AssemblyStructure overrides for AuditaNET: its name, description, icon, link
 * and the list of book structures that its BAL classes define. When ExecuteAssemblyBookStructure
 * runs, the base work happens first. A fixed sequence of setup steps follows: verifying stored
 * procedures, creating reports, fetching bitacora subsets, seeding six email templates, refreshing
 * the outbox body, creating indexes, loading default errors and altering a split function through
 * the data layer. The private helpers build menu entries and ribbon nodes tagged with a shared
 * program-code resource, and each looks for an existing row before it inserts one. The class keeps
 * no instance state, and every method creates the BAL or DAL objects it needs.
 */
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Paper.Catalogos;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.Paper;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.DefaultBooks;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.InternalBooks;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.DefaultBooks;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.InternalBooks;
using LORVAVEX.MINETRA.CoreFoundation.Estuder.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.Estuder.EntityObjects;
using LORVAVEX.PROCNASA.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Paper
{
    using Resources = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties.Resources;
    /// <summary>
    /// Descriptor for the AuditaNET satellite. Each method builds fresh BAL/DAL objects per call,
    /// so only ExecuteAssemblyBookStructure and CreatePackages fix an order between steps.
    /// </summary>
    public class ChkPaper : CLS_AssemblyStructure
    {
        /// <summary>
        /// Public constant with the assembly name; GetAssemblyName does not read it and returns the
        /// ProgramName resource instead.
        /// </summary>
        public const String m_AssemblyName = "AuditaNET";
        #region IAssemblyStructure Members

        /// <summary>
        /// The same ProgramName resource is also the program name passed to every menu entry that
        /// AddOrGetMenu creates.
        /// </summary>
        public override String GetAssemblyName()
        {
            return Resources.ProgramName;
        }

        public override String GetAssemblyDescription()
        {
            return Resources.ProgramDescription;
        }

        public override Image GetAssemblyIcon()
        {
            return Resources.auditanetICON;
        }

        /// <summary>
        /// Looked up through StringResources by a numeric key, as are all literal strings in this
        /// class.
        /// </summary>
        public override String GetAssemblyUrl()
        {
            return StringResources.a(87581317);
        }

        /// <summary>
        /// Builds eleven book structures, one per BAL, in the order of the Add calls. All eleven
        /// are requested with the same program-code resource that also tags menu and ribbon rows
        /// below. An exception from any GetBookStructure call propagates, and no partial list is
        /// returned.
        /// </summary>
        public override List<CLS_BookStructure> GetDefaultBookStruct()
        {
            List<CLS_BookStructure> assemblyStruct = new List<CLS_BookStructure>();

            CLS_Paper_BAL paperBal = new CLS_Paper_BAL();
            assemblyStruct.Add(paperBal.GetBookStructure(StringResources.a(87581438)));

            CLS_ConfPaper_BAL confPaperBal = new CLS_ConfPaper_BAL();
            assemblyStruct.Add(confPaperBal.GetBookStructure(StringResources.a(87581438)));

            CLS_PaperB2B_BAL paperB2BBal = new CLS_PaperB2B_BAL();

            assemblyStruct.Add(paperB2BBal.GetBookStructure(StringResources.a(87581438)));

            CLS_PDirectorio_BAL ws_PD_BAL = new CLS_PDirectorio_BAL();
            assemblyStruct.Add(ws_PD_BAL.GetBookStructure(StringResources.a(87581438)));

            CLS_PProveedores_BAL ws_PP_BAL = new CLS_PProveedores_BAL();
            assemblyStruct.Add(ws_PP_BAL.GetBookStructure(StringResources.a(87581438)));

            CLS_OutBoxPaper_BAL deafultOutboxPaperBook = new CLS_OutBoxPaper_BAL();
            assemblyStruct.Add(deafultOutboxPaperBook.GetBookStructure(StringResources.a(87581438)));

            CLS_BitacoraPaper_BAL defaultBitacoraPaperBook = new CLS_BitacoraPaper_BAL();
            assemblyStruct.Add(defaultBitacoraPaperBook.GetBookStructure(StringResources.a(87581438)));

            CLS_Errores_Paper_BAL defaultErroresPAper_BAl = new CLS_Errores_Paper_BAL();
            assemblyStruct.Add(defaultErroresPAper_BAl.GetBookStructure(StringResources.a(87581438)));

            CLS_ExcluirComplementosPaper_BAL defaultExcluirCoplementoPaper_BAL = new CLS_ExcluirComplementosPaper_BAL();
            assemblyStruct.Add(defaultExcluirCoplementoPaper_BAL.GetBookStructure(StringResources.a(87581438)));

            CLS_Bitacora_UpdateAndExclude_PaperBAL bitacoraPaperBal = new CLS_Bitacora_UpdateAndExclude_PaperBAL();
            assemblyStruct.Add(bitacoraPaperBal.GetBookStructure(StringResources.a(87581438)));

            CLS_ExcluirProveedoresAndErroresBAL defaultExcluirProveedoresAndErroresBAL = new CLS_ExcluirProveedoresAndErroresBAL();
            assemblyStruct.Add(defaultExcluirProveedoresAndErroresBAL.GetBookStructure(StringResources.a(87581438)));

            return assemblyStruct;
        }

        /// <summary>
        /// Returns the base result unchanged. The steps after it can change the outcome only by
        /// throwing, and a throw stops every later step in this sequence.
        /// </summary>
        public override int ExecuteAssemblyBookStructure()
        {
            int executeBooks = base.ExecuteAssemblyBookStructure();

            this.ValidatePaperProcedures();

            this.AddOrCreateReportsDefaultPaper();

            this.CreateBookStructPaper();

            this.UpdateBodyBandejaPaper();

            // Runs after UpdateBodyBandejaPaper has saved the six email templates.
            CLS_OutBoxPaper_DAL outBoxPaper_DAL = new CLS_OutBoxPaper_DAL();
            outBoxPaper_DAL.ActualizarBodyBandeja();

            this.UpdateIndexMaestraSATByPaper();

            CLS_Errores_Paper_BAL errores_BAL = new CLS_Errores_Paper_BAL();
            errores_BAL.Default_Errores();

            this.Alter_UTILfn_Split();

            return executeBooks;
        }

        #endregion

        /// <summary>
        /// Asks one reports BAL to verify two sets of default stored procedures, the general set
        /// first and then the 02 set. Execution order puts this before any report is created.
        /// </summary>
        private void ValidatePaperProcedures()
        {
            CLS_Reports_BAL reports_BAL = new CLS_Reports_BAL();
            reports_BAL.VerifyDefaultProceduresPaper();
            reports_BAL.VerifyDefaultProcedurePaper02();
        }

        /// <summary>
        /// Creates or retrieves the main Paper report and then the exclusion and modification log
        /// reports, all through one reports BAL instance.
        /// </summary>
        private void AddOrCreateReportsDefaultPaper()
        {
            CLS_Reports_BAL reports_BAL = new CLS_Reports_BAL();
            reports_BAL.getCreateReportPaper();
            reports_BAL.getOrCreateReportBitacoraExclusiones();
            reports_BAL.getOrCreateReportBitacoraModificaciones();
        }

        /// <summary>
        /// Seeds six email templates in the same way. Each one is looked up by name, and if it is
        /// missing a new template is built. The new body comes from the matching CLS_Paper_BAL
        /// generator filled with the company name, and the sender is the configured SMTP login.
        /// </summary>
        private void UpdateBodyBandejaPaper()
        {
            #region [Email]

            CLS_CompaniaBAL compania_BAL = new CLS_CompaniaBAL();
            CLS_CompaniaInfo compania_info = new CLS_CompaniaInfo();
            // The company name is read once and reused for all six bodies. The result of
            // GetCompaniaInfo is dereferenced directly, so a null company record throws here
            // before any template is saved.
            String razonSocial = compania_BAL.GetCompaniaInfo().RazonSocial;

            CLS_EmailTemplate correoSAT_BAL = new CLS_EmailTemplate();
            CLS_EmailTemplateInfo emailInfo = new CLS_EmailTemplateInfo();

            CLS_EstuderConfigurationInfo infoConfig = new CLS_EstuderConfigurationInfo();

            CLS_ClientConfiguration conf_BAL = new CLS_ClientConfiguration();
            CLS_Paper_BAL correoSAT = new CLS_Paper_BAL();

            // The client configuration is read once, and its SmtpLogin becomes the sender of every
            // newly built template.
            infoConfig = conf_BAL.GetConfig();

            #region Email - PaperTemplate01
            emailInfo = correoSAT_BAL.GetEmailTemplate(StringResources.a(87672728));

            if (emailInfo == null)
            {
                emailInfo = new CLS_EmailTemplateInfo();
                emailInfo.Name = StringResources.a(87672728);
                emailInfo.DisplayName = StringResources.a(87672714);
                emailInfo.Body = correoSAT.GetEmailBodyPapertemplate01(razonSocial);
                emailInfo.EmailSender = infoConfig.SmtpLogin;
                // All six templates get the identical subject, built from the same format resource
                // and the same argument resource.
                emailInfo.Subject = String.Format(StringResources.a(87580923), StringResources.a(87556317));
            }

            // Save sits outside the if, so an existing template is saved back exactly as loaded.
            // Its body is not regenerated even if the company name has changed.
            correoSAT_BAL.Save(emailInfo);


            #endregion

            #region Email - PapertTemplate02

            emailInfo = correoSAT_BAL.GetEmailTemplate(StringResources.a(87672815));

            if (emailInfo == null)
            {
                emailInfo = new CLS_EmailTemplateInfo();
                emailInfo.Name = StringResources.a(87672815);
                // Templates 02 to 05 share this display-name resource; only 01 and 06 use a
                // resource of their own.
                emailInfo.DisplayName = StringResources.a(87556587);
                emailInfo.Body = correoSAT.GetEmailBodyPapertemplate02(razonSocial);
                emailInfo.EmailSender = infoConfig.SmtpLogin;
                emailInfo.Subject = String.Format(StringResources.a(87580923), StringResources.a(87556317));
            }

            correoSAT_BAL.Save(emailInfo);

            #endregion

            #region Email - PapertTemplate03

            emailInfo = correoSAT_BAL.GetEmailTemplate(StringResources.a(87672793));

            if (emailInfo == null)
            {
                emailInfo = new CLS_EmailTemplateInfo();
                emailInfo.Name = StringResources.a(87672793);
                emailInfo.DisplayName = StringResources.a(87556587);
                emailInfo.Body = correoSAT.GetEmailBodyPapertemplate03(razonSocial);
                emailInfo.EmailSender = infoConfig.SmtpLogin;
                emailInfo.Subject = String.Format(StringResources.a(87580923), StringResources.a(87556317));
            }

            correoSAT_BAL.Save(emailInfo);

            #endregion

            #region Email - PapertTemplate04

            emailInfo = correoSAT_BAL.GetEmailTemplate(StringResources.a(87672779));

            if (emailInfo == null)
            {
                emailInfo = new CLS_EmailTemplateInfo();
                emailInfo.Name = StringResources.a(87672779);
                emailInfo.DisplayName = StringResources.a(87556587);
                emailInfo.Body = correoSAT.GetEmailBodyPapertemplate04(razonSocial);
                emailInfo.EmailSender = infoConfig.SmtpLogin;
                emailInfo.Subject = String.Format(StringResources.a(87580923), StringResources.a(87556317));
            }

            correoSAT_BAL.Save(emailInfo);

            #endregion

            #region Email - PapertTemplate05

            emailInfo = correoSAT_BAL.GetEmailTemplate(StringResources.a(87671845));

            if (emailInfo == null)
            {
                emailInfo = new CLS_EmailTemplateInfo();
                emailInfo.Name = StringResources.a(87671845);
                emailInfo.DisplayName = StringResources.a(87556587);
                emailInfo.Body = correoSAT.GetEmailBodyPapertemplate05(razonSocial);
                emailInfo.EmailSender = infoConfig.SmtpLogin;
                emailInfo.Subject = String.Format(StringResources.a(87580923), StringResources.a(87556317));
            }

            correoSAT_BAL.Save(emailInfo);

            #endregion

            #region Email - PapertTemplate06

            emailInfo = correoSAT_BAL.GetEmailTemplate(StringResources.a(87671831));

            if (emailInfo == null)
            {
                emailInfo = new CLS_EmailTemplateInfo();
                emailInfo.Name = StringResources.a(87671831);
                emailInfo.DisplayName = StringResources.a(87671809);
                emailInfo.Body = correoSAT.GetEmailBodyPapertemplate06(razonSocial);
                emailInfo.EmailSender = infoConfig.SmtpLogin;
                emailInfo.Subject = String.Format(StringResources.a(87580923), StringResources.a(87556317));
            }

            correoSAT_BAL.Save(emailInfo);

            #endregion Email - PapertTemplate06

            #endregion Email
}

        /// <summary>
        /// Creates menus and then ribbon nodes, and the order matters. The menu item at the next
        /// line must exist before the eleven options added under it, because each option lookup
        /// starts from its parent's id. All eleven options pass the same type resource, so only the
        /// first branch of AddOrGetMenu's type check runs from here.
        /// </summary>
        private void CreatePackages()
        {
            String saleCodigo = StringResources.a(87581438);

            // Creates the item named by 87671913 under the menu found by the program code. The
            // next eleven calls use that item as their parent.
            AddOrGetMenu(saleCodigo, StringResources.a(87671913));
            AddOrGetMenu(StringResources.a(87671913), StringResources.a(87671900), StringResources.a(87580913), StringResources.a(87671993));
            AddOrGetMenu(StringResources.a(87671913), StringResources.a(87671958), StringResources.a(87580913), StringResources.a(87672055));
            AddOrGetMenu(StringResources.a(87671913), StringResources.a(87672044), StringResources.a(87580913), StringResources.a(87672005));
            AddOrGetMenu(StringResources.a(87671913), StringResources.a(87672114), StringResources.a(87580913), StringResources.a(87672111));
            AddOrGetMenu(StringResources.a(87671913), StringResources.a(87672070), StringResources.a(87580913), StringResources.a(87672179));
            AddOrGetMenu(StringResources.a(87671913), StringResources.a(87672170), StringResources.a(87580913), StringResources.a(87672241));
            AddOrGetMenu(StringResources.a(87671913), StringResources.a(87672238), StringResources.a(87580913), StringResources.a(87672207));
            AddOrGetMenu(StringResources.a(87671913), StringResources.a(87672292), StringResources.a(87580913), StringResources.a(87672258));
            AddOrGetMenu(StringResources.a(87671913), StringResources.a(87677499), StringResources.a(87580913), StringResources.a(87677459));
            AddOrGetMenu(StringResources.a(87671913), StringResources.a(87677448), StringResources.a(87580913), StringResources.a(87677542));
            AddOrGetMenu(StringResources.a(87671913), StringResources.a(87677535), StringResources.a(87580913), StringResources.a(87677629));

            // Each call rereads the ribbon table. If the program-code group is missing, the first
            // call only creates the group and does not add its option. The second call then finds
            // the group and adds its own option beneath it. The first option is added on a later
            // run.
            AddOrGetRibbonGroup(saleCodigo, StringResources.a(87677610));
            AddOrGetRibbonGroup(saleCodigo, StringResources.a(87677583));

            // Ribbons come after the menu options because each name here also appears in a menu
            // call above, and AddOrGetRibbon reads the option row by name. If no row matches, an
            // uncaught IndexOutOfRangeException reaches the caller.
            AddOrGetRibbon(StringResources.a(87677610), StringResources.a(87672114));
            AddOrGetRibbon(StringResources.a(87677610), StringResources.a(87672070));
            AddOrGetRibbon(StringResources.a(87677610), StringResources.a(87672170));
            AddOrGetRibbon(StringResources.a(87677583), StringResources.a(87672238));
            AddOrGetRibbon(StringResources.a(87677583), StringResources.a(87672292));
        }

        /// <summary>
        /// Builds a whole ribbon tree in one pass, and only when the filter matches no row. The
        /// tree is a root node (ItemType 0), a second-level node (ItemType 1) and four children
        /// (ItemType 2) linked to existing menu options. If any row matches, nothing is inserted.
        /// </summary>
        private void AddOrGetRibbon()
        {
            CLS_RibbonConfiguration ribbonConfiguration = new CLS_RibbonConfiguration();
            DataTable simpleTable = ribbonConfiguration.GetSimpleTable();

            try
            {
                // A null table throws here, and the catch below rethrows it.
                if (simpleTable.Select(StringResources.a(87677669)).Length <= 0)
                {
                    Int32 parentId = 0;

                    CLS_RibbonConfigurationInfo ribbonConfigurationInfo = new CLS_RibbonConfigurationInfo();

                    ribbonConfigurationInfo.Descripcion = StringResources.a(87581438);
                    ribbonConfigurationInfo.ParentId = 0;
                    ribbonConfigurationInfo.Order = 0;
                    ribbonConfigurationInfo.ItemType = 0;
                    ribbonConfigurationInfo.ProgramCode = StringResources.a(87581438);

                    // The new root id becomes the parent of the next node. parentId is then
                    // overwritten with that node's id, so the children hang under the second
                    // level.
                    parentId = ribbonConfiguration.InsertParent(ribbonConfigurationInfo);

                    ribbonConfigurationInfo = new CLS_RibbonConfigurationInfo();

                    ribbonConfigurationInfo.Descripcion = StringResources.a(87580750);
                    ribbonConfigurationInfo.ParentId = parentId;
                    ribbonConfigurationInfo.Order = 0;
                    ribbonConfigurationInfo.ItemType = 1;

                    parentId = ribbonConfiguration.InsertParent(ribbonConfigurationInfo);

                    // The four children are matched by name against the option menu table. The
                    // third name is also one of the ribbon options that CreatePackages attaches.
                    List<String> childrenList = new List<String>();
                    childrenList.Add(StringResources.a(87677752));
                    childrenList.Add(StringResources.a(87677718));
                    childrenList.Add(StringResources.a(87672238));
                    childrenList.Add(StringResources.a(87677708));

                   // The option table is read once, before the loop, so all four children are
                   // resolved against the same snapshot.
                   DataTable resultOption = ribbonConfiguration.GetOptionMenu();
                    foreach (String child in childrenList)
                    {
                        ribbonConfigurationInfo = new CLS_RibbonConfigurationInfo();

                        // GetValue(0) on an empty match throws IndexOutOfRangeException. The root
                        // and second-level rows inserted earlier stay in place. Column 0 is
                        // unboxed with a direct cast, so it must hold an Int32 exactly, otherwise
                        // InvalidCastException is thrown; the later overload uses Convert.ToInt32
                        // instead.
                        DataRow row = (DataRow)resultOption.Select(String.Format(StringResources.a(87677806), child)).GetValue(0);
                        Int32 resultID;
                        String result;
                        resultID = (Int32)row[0];
                        result = row[1].ToString();

                        ribbonConfigurationInfo.Descripcion = result;
                        ribbonConfigurationInfo.ItemType = 2;
                        ribbonConfigurationInfo.MenuOptionId = resultID;
                        ribbonConfigurationInfo.Order = 0;
                        ribbonConfigurationInfo.ParentId = parentId;
                        ribbonConfigurationInfo.ProgramCode = StringResources.a(87581438);

                        ribbonConfiguration.InsertChild(ribbonConfigurationInfo);
                    }
                }
            }
            catch (Exception ex)
            {
                // Wraps only the message in a new Exception, with no inner exception. The original
                // exception type and stack trace do not reach the caller.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Adds a menu option under an existing parent. The parent is found by name and program
        /// code, and the first match is taken if several exist. The child is searched by parent id,
        /// program code and name. Every exception is swallowed, so a failure leaves the menus
        /// unchanged and CreatePackages carries on with its next call.
        /// </summary>
        private void AddOrGetMenu(String menuDescription, String menuDescriptionChild, String type, String context)
        {
            try
            {
                CLS_MenuInfo filter = new CLS_MenuInfo();

                CLS_MENU menuBAL = new CLS_MENU();

                //find parent
                filter.OptionName = menuDescription;
                filter.ProgramCode = StringResources.a(87581438);
                List<CLS_MenuInfo> found = menuBAL.FindBy(filter);
                // The parent lookup needs a non-null list with at least one entry; otherwise the
                // method returns without doing anything.
                if (found != null)
                {
                    if (found.Count > 0)
                    {
                        Int32 idParent = found[0].Id;

                        filter = new CLS_MenuInfo();
                        filter.ParentId = idParent;
                        filter.ProgramCode = StringResources.a(87581438);
                        filter.OptionName = menuDescriptionChild;

                        //find child
                        found = menuBAL.FindBy(filter);
                        // Only a null result from the child lookup leads to creation.
                        if (found == null)
                        {
                            //create child
                            if (type == StringResources.a(87580913))
                            {
                                menuBAL.CreateMenuOption(idParent, menuDescriptionChild, String.Empty, StringResources.a(87580913), String.Format(StringResources.a(87580923), StringResources.a(87615100)), context, null, String.Empty, Resources.ProgramName);
                            }
                            else if (type == StringResources.a(87677765))
                            {
                                // Convert.ToInt32 turns a null context into 0. A non-numeric
                                // context throws FormatException, which the empty catch below
                                // swallows.
                                menuBAL.CreateMenuOption(idParent, menuDescriptionChild, String.Empty, StringResources.a(87677765), Convert.ToInt32(context), CLS_Image.ConvertImageToByteArray(null, ImageFormat.Png), String.Empty, Resources.ProgramName);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same parent and child lookups as the four-argument overload, but it creates a plain menu
        /// item instead of an option. It also swallows every exception.
        /// </summary>
        private void AddOrGetMenu(String menuDescription, String menuDescriptionChild)
        {
            try
            {
                CLS_MenuInfo filter = new CLS_MenuInfo();

                CLS_MENU menuBAL = new CLS_MENU();

                //find parent
                filter.OptionName = menuDescription;
                filter.ProgramCode = StringResources.a(87581438);
                List<CLS_MenuInfo> found = menuBAL.FindBy(filter);
                if (found != null)
                {
                    if (found.Count > 0)
                    {
                        Int32 idParent = found[0].Id;

                        filter = new CLS_MenuInfo();
                        filter.ParentId = idParent;
                        filter.ProgramCode = StringResources.a(87581438);
                        filter.OptionName = menuDescriptionChild;

                        //find child
                        found = menuBAL.FindBy(filter);
                        if (found == null)
                        {
                            menuBAL.CreateMenuItem(idParent, menuDescriptionChild, String.Empty, Resources.ProgramName);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Attaches one menu option as an ItemType 2 child of an existing ribbon node. The node is
        /// found by the two-argument filter applied to idPrograma and the program code. Nothing
        /// happens when the table is null or empty, when no node matches, or when the child already
        /// exists. This overload has no try/catch, so a missing option throws to the caller.
        /// </summary>
        private void AddOrGetRibbon(String idPrograma, String nombreMenu)
        {
            CLS_RibbonConfiguration ribbonConfiguration = new CLS_RibbonConfiguration();
            CLS_RibbonConfigurationInfo ribbonInfo = new CLS_RibbonConfigurationInfo();

            Int32 parentId = 0;
            DataTable simpleTable = new DataTable();
            simpleTable = ribbonConfiguration.GetSimpleTable();

            if (simpleTable != null)
            {
                if (simpleTable.Rows.Count > 0)
                {
                    DataRow[] dataRows = simpleTable.Select(String.Format(StringResources.a(87677768), idPrograma, StringResources.a(87581438)));

                    if (dataRows.Length != 0)
                    {
                        // The node id is read from the first column. Convert.ToInt32 accepts any
                        // numeric column type, but a DBNull value throws InvalidCastException.
                        parentId = Convert.ToInt32(dataRows[0][0]);

                        // The existence check combines the option name, the program code and the
                        // parent id just read. The same name under another node does not block the
                        // insert.
                        if (simpleTable.Select(String.Format(StringResources.a(87677850), nombreMenu, StringResources.a(87581438), parentId)).Length == 0)
                        {
                            DataTable optionMenu = ribbonConfiguration.GetOptionMenu();

                            ribbonInfo = new CLS_RibbonConfigurationInfo();

                            DataRow[] result = optionMenu.Select(String.Format(StringResources.a(87677806), nombreMenu));
                            Int32 enlace;
                            String str;
                            enlace = Convert.ToInt32(result[0][0]);
                            str = result[0][1].ToString();

                            ribbonInfo.Descripcion = str;
                            ribbonInfo.ItemType = 2;
                            ribbonInfo.MenuOptionId = enlace;
                            ribbonInfo.Order = 0;
                            ribbonInfo.ParentId = parentId;
                            ribbonInfo.ProgramCode = StringResources.a(87581438);
                            ribbonConfiguration.InsertChild(ribbonInfo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ensures a ribbon group and one sub-node exist. It returns the id of the row it inserted,
        /// or 0 when nothing was inserted, which covers an empty or null table, an empty
        /// PantallaOpcion, or a sub-node that is already present.
        /// </summary>
        private Int32 AddOrGetRibbonGroup(String grupo, String PantallaOpcion)
        {
            CLS_RibbonConfigurationInfo ribbonInfo;
            System.Data.DataTable simpleTable;
            Int32 parentId = 0;
            CLS_RibbonConfiguration ribbonConfiguration = new CLS_RibbonConfiguration();
            ribbonInfo = new CLS_RibbonConfigurationInfo();
            Int32 idGrupo = 0;
            simpleTable = new System.Data.DataTable();
            simpleTable = ribbonConfiguration.GetSimpleTable();

            if (simpleTable != null)
            {
                if (simpleTable.Rows.Count > 0)
                {
                    DataRow[] dataRows = simpleTable.Select(String.Format(StringResources.a(87677768), grupo, StringResources.a(87581438)));

                    // A missing group is inserted as a root (ParentId 0, ItemType 0), and the
                    // method returns without looking at PantallaOpcion.
                    if (dataRows.Length == 0)
                    {
                        ribbonInfo = new CLS_RibbonConfigurationInfo();
                        ribbonInfo.Descripcion = grupo;
                        ribbonInfo.ParentId = 0;
                        ribbonInfo.Order = 0;
                        ribbonInfo.ItemType = 0;
                        ribbonInfo.ProgramCode = StringResources.a(87581438);
                        parentId = ribbonConfiguration.InsertParent(ribbonInfo);
                    }
                    else if (PantallaOpcion != String.Empty)
                    {
                        idGrupo = Convert.ToInt32(dataRows[0][0]);

                        if (simpleTable.Select(String.Format(StringResources.a(87677850), PantallaOpcion, StringResources.a(87581438), idGrupo)).Length == 0)
                        {
                            ribbonInfo = new CLS_RibbonConfigurationInfo();
                            ribbonInfo.Descripcion = PantallaOpcion;
                            ribbonInfo.ParentId = idGrupo;
                            ribbonInfo.Order = 0;
                            ribbonInfo.ItemType = 0;
                            ribbonInfo.ProgramCode = StringResources.a(87581438);
                            // The sub-node also uses ItemType 0, and its ParentId is the group id.
                            // For example, a group row with id 7 gives the new node ParentId 7,
                            // and this call returns the new node's id.
                            parentId = ribbonConfiguration.InsertParent(ribbonInfo);
                        }
                    }
                }
            }

            return parentId;
        }

        /// <summary>
        /// Passes the DAL a fixed start date and today's date. DateTime.Today has no time part, so
        /// the end of the range is midnight of the current local day, and the range grows by one
        /// day each day.
        /// </summary>
        public void UpdateIdPayment()
        {
            CLS_gMaestraSAT_DAL maestraSAT_DAL = new CLS_gMaestraSAT_DAL();
            maestraSAT_DAL.UpdatePaymentId(new System.DateTime(2017, 12, 6), DateTime.Today);
        }

        /// <summary>
        /// Public entry that hands the whole duplicate-correction job to a single DAL call.
        /// </summary>
        public void CorregirDocRel()
        {
            CLS_Paper_DAL paper_DAL = new CLS_Paper_DAL();
            paper_DAL.FnCorregirDuplicidadDocRel();
        }

        /// <summary>
        /// Passes both directory and supplier ids to the DAL and receives an integer result, which
        /// is held in a local inside this method.
        /// </summary>
        private void CorregirDocRel(Int32 tblPDirectorioID, Int32 tblPProveedoresID)
        {
            CLS_Paper_DAL paper_DAL = new CLS_Paper_DAL();
            Int32 corregidos = paper_DAL.CorregirDocumentosRelacionados(tblPDirectorioID, tblPProveedoresID);

        }

        /// <summary>
        /// Creates the SAP master index through the Paper BAL first and the B2B index through its
        /// own BAL second. In ExecuteAssemblyBookStructure this runs after the templates and the
        /// outbox body are updated.
        /// </summary>
        private void UpdateIndexMaestraSATByPaper()
        {
            CLS_Paper_BAL paper_BAL = new CLS_Paper_BAL();
            CLS_PaperB2B_BAL paperB2B = new CLS_PaperB2B_BAL();

            paper_BAL.CreateMaestraSAPIndex();
            paperB2B.CreateMaestraB2BIndex();
        }

        /// <summary>
        /// Calls the four subset getters of the bitacora BAL in turn. The returned subsets stay in
        /// locals within this method.
        /// </summary>
        private void CreateBookStructPaper()
        {
            CLS_Bitacora_UpdateAndExclude_PaperBAL bitacoraPaperBal = new CLS_Bitacora_UpdateAndExclude_PaperBAL();
            CLS_SubsetInfo subsetBitacoraExclusiones = bitacoraPaperBal.GetSubsetBitacoraExclusiones();
            CLS_SubsetInfo subsetBitacoraModificaciones = bitacoraPaperBal.GetSubsetBitacoraModificaciones();
            CLS_SubsetInfo subsetProveedoresPaper = bitacoraPaperBal.GetSubsetProveedoresPaper();
            CLS_SubsetInfo subsetContactoPaper = bitacoraPaperBal.GetSubsetContactosPaper();
        }

        #region helpers

        /// <summary>
        /// Delegates to the DAL method of the same name. It is the last step that
        /// ExecuteAssemblyBookStructure performs before returning the base result.
        /// </summary>
        private void Alter_UTILfn_Split()
        {
            CLS_Paper_DAL paper_DAL = new CLS_Paper_DAL();
            paper_DAL.Alter_UTILfn_Split();
        }

        #endregion helpers
    }
}
