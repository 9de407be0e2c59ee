/*
 * Adds Prism's IActiveAware to ViewModelBase: IsActive stores the active flag, and its setter
 * calls the virtual OnIsActiveChanged hook, which derived view models override to react when they
 * are activated or deactivated.
 */
using System;
using Microsoft.Practices.Prism;

namespace BrariDex.Infrastructure
{
    public abstract class ActiveViewModelBase : ViewModelBase, IActiveAware
    {
        private bool _IsActive;
        event EventHandler _IsActiveChanged = (e, o) => { };

        protected ActiveViewModelBase()
        {
        }

        public bool IsActive
        {
            get { return _IsActive; }
            set 
            {
                if (_IsActive != value)
                { _IsActive = value; }
                OnIsActiveChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Called on every IsActive assignment, even one that keeps the same value.
        /// </summary>
        protected virtual void OnIsActiveChanged(EventArgs e)
        {
        }

        public event EventHandler IsActiveChanged
        {
            add { _IsActiveChanged += value; }
            remove { _IsActiveChanged -= value; }
        }
    }
}
