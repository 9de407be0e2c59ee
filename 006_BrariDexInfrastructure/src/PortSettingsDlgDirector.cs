using System;

namespace BrariDex.Infrastructure
{
  /// <summary>
  /// Provides View to ViewModel communication when displaying a modal
  /// port settings dialog
  /// </summary>
  public class PortSettingsDlgDirector : DialogDirector<PortSettingsDlgViewModel>
  {
    public PortSettingsDlgDirector(String portName, byte modbusAddress)
    {
      Dialog = new PortSettingsDlg(this);

      // Seeds the dialog so it opens showing the current port and address.
      _vm.SelectedPortName = portName;
      _vm.SelectedModbusAddress = modbusAddress;
    }

    // We need a property here mirroring the PortSettingsDlgViewModel's property
    public bool ShowOnlyUSBPorts
    {
      get { return _vm.ShowOnlyUSBPorts; }
      set { 
          // Only a real change is passed on to the view model, so setting the same value does
          // nothing.
          if (_vm.ShowOnlyUSBPorts != value) 
          { 
              _vm.ShowOnlyUSBPorts = value; 
          } 
        }
    }
  }
}
