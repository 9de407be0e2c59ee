using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;

namespace BrariDex.Infrastructure
{
    [Export(typeof(AutoPopulateExportedViewsBehavior))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AutoPopulateExportedViewsBehavior : RegionBehavior, IPartImportsSatisfiedNotification
    {
        /* must use [PartCreationPolicy(CreationPolicy.NonShared)] or Prism will throw an
         * exception that it cannot attach an already attached behavior. If you 
         * want to share the behavior, then set CreationPolicy.Shared.
         */
        [ImportMany(AllowRecomposition = true)]
        public Lazy<object, IViewRegionRegistration>[] RegisteredViews{ get; set; }

        /// <summary>
        /// Views may be added either when the behavior attaches or when MEF supplies the imports,
        /// whichever happens last with a region present.
        /// </summary>
        protected override void OnAttach()
        {
            AddRegisteredViews();
        }

        public void OnImportsSatisfied()
        {
            AddRegisteredViews();
        }

        /// <summary>
        /// Only views whose registration names this region are added; the Contains check stops a
        /// view being added twice when both triggers run or imports recompose.
        /// </summary>
        private void AddRegisteredViews()
        {
            if (Region != null)
            {
                foreach (Lazy<object, IViewRegionRegistration> view in RegisteredViews)
                {
                    if (view.Metadata.RegionName == Region.Name)
                    {
                        // Reading Value creates the view, so views for other regions are never
                        // built.
                        var v = view.Value;
                        if (!Region.Views.Contains(v))
                            Region.Add(v);
                    }
                }
            }
        }
    }
}
