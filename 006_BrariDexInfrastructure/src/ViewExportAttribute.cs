using System;
using System.ComponentModel.Composition;

namespace BrariDex.Infrastructure
{
    /// <summary>
    /// Exports a view with the name of its region as metadata, which
    /// AutoPopulateExportedViewsBehavior imports to add the view to that region.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ViewExportAttribute : ExportAttribute, IViewRegionRegistration
    {
        public ViewExportAttribute()
            : base(typeof(object))
        {
        }

        public string RegionName { get; set; }
    }
}
