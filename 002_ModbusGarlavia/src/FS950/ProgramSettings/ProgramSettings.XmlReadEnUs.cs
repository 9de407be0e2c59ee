
/*
 * Adds a one-argument SetXMLString that forwards the XML to the overload, passing the enUS field.
 */
namespace Modbus.Garlavia.FS950.ProgramSettings
{
    public partial class ProgramSettings : IProgramSettings
    {
        public void SetXMLString(string xmlString)
        {
            this.SetXMLString(this.enUS, xmlString);
        }
    }
}
