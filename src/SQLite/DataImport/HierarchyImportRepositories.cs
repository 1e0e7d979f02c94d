using MelriVik.Mobile.POS.Core.Infrastructure.Data.SQLite.DataImport;
using MelriVik.Omni.Domain.DataModel.Base.Replication;

namespace Infrastructure.Data.SQLite.DataImport
{
    /// <summary>Writes hierarchies.</summary>
    public class HierarchyImportRepository : ImportRepository<ReplHierarchy> { }

    /// <summary>Writes hierarchy nodes.</summary>
    public class HierarchyNodeImportRepository : ImportRepository<ReplHierarchyNode> { }

    /// <summary>Writes hierarchy leaves.</summary>
    public class HierarchyNodeLeafImportRepository : ImportRepository<ReplHierarchyLeaf> { }
}
