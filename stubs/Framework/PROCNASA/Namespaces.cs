// Stand-in: namespaces of the host platform that the add-on's files import without using any of
// their types. Each needs one type to exist.
namespace LORVAVEX.PROCNASA.Clases { internal static class NamespaceAnchor { } }
namespace LORVAVEX.PROCNASA.DataAccess.Enums { internal static class NamespaceAnchor { } }
namespace LORVAVEX.PROCNASA.DataBridge { internal static class NamespaceAnchor { } }
namespace LORVAVEX.PROCNASA.ENCRIPT { internal static class NamespaceAnchor { } }
namespace LORVAVEX.PROCNASA.Entities { internal static class NamespaceAnchor { } }
namespace LORVAVEX.PROCNASA.EntityObjects { internal static class NamespaceAnchor { } }
namespace LORVAVEX.PROCNASA.Global { internal static class NamespaceAnchor { } }
namespace LORVAVEX.PROCNASA.Reports { internal static class NamespaceAnchor { } }
namespace LORVAVEX.PROCNASA.Session.EntityObjects { internal static class NamespaceAnchor { } }
namespace LORVAVEX.PROCNASA.Tools { internal static class NamespaceAnchor { } }
namespace LORVAVEX.PROCNASA.UTIL { internal static class NamespaceAnchor { } }
namespace LORVAVEX.PROCNASA.Utilities { internal static class NamespaceAnchor { } }
namespace PROCNASA.CORE.ErrorHandler.Forms { internal static class NamespaceAnchor { } }
namespace Procnasa.DataAccess { internal static class NamespaceAnchor { } }
