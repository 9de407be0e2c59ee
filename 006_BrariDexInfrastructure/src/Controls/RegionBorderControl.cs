/*
 * A templated content control with a RegionName string dependency property, which defaults to
 * empty and has a change callback that does nothing.
 */
using System.Windows;
using System.Windows.Controls;

namespace BrariDex.Infrastructure.Controls
{
    public sealed class RegionBorderControl : ContentControl
    {
        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.Register("RegionName", typeof(string), typeof(RegionBorderControl), new PropertyMetadata(string.Empty, new PropertyChangedCallback(OnRegionNameChanged)));

        public string RegionName
        {
            get
            {
                return (string)GetValue(RegionNameProperty);
            }
            set
            {
                SetValue(RegionNameProperty, value);
            }
        }

        private static void OnRegionNameChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            
        }

        public RegionBorderControl()
        {
            // Points WPF at the theme style keyed by this type, so the control's look comes from
            // that style instead of the ContentControl default.
            this.DefaultStyleKey = typeof(RegionBorderControl);            
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }
    }
}
