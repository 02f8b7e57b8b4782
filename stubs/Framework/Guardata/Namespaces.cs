// Stand-in: namespaces of the host platform (Guardata, CoreLogic, CFDI, Procnasa satellite, MinetraCore)
// that the satellite's files import without using any of their types. Each needs one type to exist.
namespace LORVAVEX.MINETRA.CFDI.Library { internal static class NamespaceAnchor { } }
namespace LORVAVEX.MINETRA.CoreLogic.Mappers { internal static class NamespaceAnchor { } }
namespace LORVAVEX.MINETRA.CoreLogic.Mappers.ConsoftAutomatizationBook { internal static class NamespaceAnchor { } }
namespace LORVAVEX.MINETRA.Satelites.Guardata.BusinessLayer { internal static class NamespaceAnchor { } }
namespace LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessObjects { internal static class NamespaceAnchor { } }
namespace LORVAVEX.MINETRA.Satelites.Guardata.Core.Common { internal static class NamespaceAnchor { } }
namespace LORVAVEX.MINETRA.Satelites.Guardata.Core.Common.BusinessLayer { internal static class NamespaceAnchor { } }
namespace LORVAVEX.MINETRA.Satelites.Guardata.Core.Common.DataLayer { internal static class NamespaceAnchor { } }
namespace LORVAVEX.MINETRA.Satelites.Guardata.Core.Common.DataLayer.ModEnums { internal static class NamespaceAnchor { } }
namespace LORVAVEX.MINETRA.Satelites.Guardata.Core.Common.EntityObjects { internal static class NamespaceAnchor { } }
namespace LORVAVEX.MINETRA.Satelites.Guardata.Core.DataLayer.SAT { internal static class NamespaceAnchor { } }
namespace LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.Enums { internal static class NamespaceAnchor { } }
namespace LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.Interface { internal static class NamespaceAnchor { } }
namespace LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.RelacionDocumentos { internal static class NamespaceAnchor { } }
namespace LORVAVEX.MINETRA.Satelites.Guardata.Core.Forms { internal static class NamespaceAnchor { } }
namespace LORVAVEX.MINETRA.Satelites.Guardata.Core.Messages { internal static class NamespaceAnchor { } }
namespace LORVAVEX.MINETRA.Satelites.Guardata.Core.Resources { internal static class NamespaceAnchor { } }
namespace LORVAVEX.MINETRA.Satelites.Guardata.Core.Utilities { internal static class NamespaceAnchor { } }
namespace LORVAVEX.MINETRA.Satelites.Procnasa.ConsoftProcess { internal static class NamespaceAnchor { } }
namespace LORVAVEX.MINETRA.Satelites.Procnasa.v5.DataLayer.Procnasa.Package { internal static class NamespaceAnchor { } }
namespace MinetraCore.DataLayer.CFDi.v3._3.GuardataEntityObject { internal static class NamespaceAnchor { } }
