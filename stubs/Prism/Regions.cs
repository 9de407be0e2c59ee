// Stand-in for Prism 4 regions (Microsoft.Practices.Prism.Regions), which are not served as a
// package. Only what this program calls is here: a region holds views and its active views, shown
// by the control it was made for; activating a view sets IsActive on it and on its DataContext;
// navigation finds the view by type name in the region and activates it; a behavior attaches to a
// region.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Practices.Prism.Regions
{
	public interface IRegion
	{
		string Name { get; }
		ReadOnlyObservableCollection<object> Views { get; }
		ReadOnlyObservableCollection<object> ActiveViews { get; }
		void Add(object view);
		void Activate(object view);
	}

	public class Region : IRegion
	{
		private readonly ObservableCollection<object> _views = new ObservableCollection<object>();
		private readonly ObservableCollection<object> _activeViews = new ObservableCollection<object>();

		public Region(string name)
		{
			Name = name;
			Views = new ReadOnlyObservableCollection<object>(_views);
			ActiveViews = new ReadOnlyObservableCollection<object>(_activeViews);
		}

		public string Name { get; private set; }
		public ReadOnlyObservableCollection<object> Views { get; private set; }
		public ReadOnlyObservableCollection<object> ActiveViews { get; private set; }

		public virtual void Add(object view)
		{
			_views.Add(view);
		}

		public virtual void Activate(object view)
		{
			if (!_views.Contains(view) || _activeViews.Contains(view))
				return;
			_activeViews.Add(view);
			SetIsActive(view, true);
		}

		public void Deactivate(object view)
		{
			if (_activeViews.Remove(view))
				SetIsActive(view, false);
		}

		private static void SetIsActive(object view, bool isActive)
		{
			IActiveAware activeAware = view as IActiveAware;
			if (activeAware != null)
				activeAware.IsActive = isActive;
			FrameworkElement element = view as FrameworkElement;
			if (element != null && element.DataContext is IActiveAware)
				((IActiveAware)element.DataContext).IsActive = isActive;
		}
	}

	/// <summary>One view active at a time: activating a view deactivates the one before.</summary>
	public class SingleActiveRegion : Region
	{
		public SingleActiveRegion(string name)
			: base(name)
		{
		}

		public override void Activate(object view)
		{
			if (ActiveViews.Contains(view))
				return;
			foreach (object active in ActiveViews.ToArray())
				Deactivate(active);
			base.Activate(view);
		}
	}

	/// <summary>Every view added is active.</summary>
	public class AllActiveRegion : Region
	{
		public AllActiveRegion(string name)
			: base(name)
		{
		}

		public override void Add(object view)
		{
			base.Add(view);
			Activate(view);
		}
	}

	/// <summary>Shows the active view of a single-active region; the first view added is activated.</summary>
	public class ContentControlRegionAdapter
	{
		public IRegion Initialize(ContentControl regionTarget, string regionName)
		{
			SingleActiveRegion region = new SingleActiveRegion(regionName);
			((INotifyCollectionChanged)region.ActiveViews).CollectionChanged +=
				(s, e) => regionTarget.Content = region.ActiveViews.FirstOrDefault();
			((INotifyCollectionChanged)region.Views).CollectionChanged += (s, e) =>
			{
				if (e.Action == NotifyCollectionChangedAction.Add && region.ActiveViews.Count == 0)
					region.Activate(e.NewItems[0]);
			};
			return region;
		}
	}

	/// <summary>Shows every view of an all-active region.</summary>
	public class ItemsControlRegionAdapter
	{
		public IRegion Initialize(ItemsControl regionTarget, string regionName)
		{
			AllActiveRegion region = new AllActiveRegion(regionName);
			regionTarget.ItemsSource = region.Views;
			return region;
		}
	}

	public abstract class RegionBehavior
	{
		public IRegion Region { get; set; }

		public void Attach()
		{
			OnAttach();
		}

		protected abstract void OnAttach();
	}

	public interface IRegionCollection : IEnumerable<IRegion>
	{
		IRegion this[string regionName] { get; }
		void Add(IRegion region);
	}

	public interface IRegionManager
	{
		IRegionCollection Regions { get; }
		void RequestNavigate(string regionName, Uri source);
	}

	public class RegionManager : IRegionManager
	{
		private readonly RegionCollection _regions = new RegionCollection();

		public IRegionCollection Regions
		{
			get { return _regions; }
		}

		/// <summary>
		/// Activates the view of the region whose type name is the relative URI.
		/// </summary>
		public void RequestNavigate(string regionName, Uri source)
		{
			IRegion region = Regions[regionName];
			object view = region.Views.FirstOrDefault(v => v.GetType().Name == source.OriginalString);
			if (view == null)
				throw new InvalidOperationException(string.Format("Region {0} holds no view {1}", regionName, source));
			region.Activate(view);
		}

		private class RegionCollection : IRegionCollection
		{
			private readonly List<IRegion> _regions = new List<IRegion>();

			public IRegion this[string regionName]
			{
				get
				{
					IRegion region = _regions.FirstOrDefault(r => r.Name == regionName);
					if (region == null)
						throw new KeyNotFoundException(string.Format("No region {0}", regionName));
					return region;
				}
			}

			public void Add(IRegion region)
			{
				_regions.Add(region);
			}

			public IEnumerator<IRegion> GetEnumerator()
			{
				return _regions.GetEnumerator();
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}
		}
	}
}
