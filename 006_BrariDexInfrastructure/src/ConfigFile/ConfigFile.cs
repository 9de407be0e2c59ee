using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace BrariDex.Infrastructure.ConfigFile
{
  [Export(typeof(IConfigFile))]
  [PartCreationPolicy(CreationPolicy.Shared)]
  public class ConfigFile : IConfigFile
  {
    #region Fields
    private static ConfigFile _Instance;
    private const string ZALLATROConfigXml = "ZALLATROConfig.xml";
    private bool _commLogVisible;
    private bool _showOnlyUSBPorts;
#endregion

    #region Constructors
    /// <summary>
    /// The part is shared, and a second construction throws, so only MEF should create it.
    /// </summary>
    public ConfigFile()
    {
      // _Instance is static, so this guard covers the whole process.
      if (_Instance != null)
      {
        throw new InvalidOperationException("ConfigFile already exists");
      }
      // Attempt to open the configuration file and read its settings
      string path = Path.GetDirectoryName(Assembly.GetAssembly(typeof(ConfigFile)).Location);

      string fileName = string.Format("{0}\\{1}", path, ZALLATROConfigXml);

      try
      {
        FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);


        XmlDocument configXMLDoc = new XmlDocument();
        // With a null resolver the loader does not fetch external DTDs or entities.
        configXMLDoc.XmlResolver = null;

        configXMLDoc.Load(fs);   // load the document from the stream we just created

        // Traverse the XML, looking for the settings element
        XmlElement docRoot = configXMLDoc.DocumentElement;

        // If the root has another name, both flags stay false, unlike the catch defaults where
        // ShowOnlyUSBPorts is true.
        if (docRoot.Name == "ConfigSettings")
        {
          // Found the settings element, single values when found. 
          _commLogVisible = (!(Convert.ToInt16(docRoot.GetAttribute("CommLogVisible")) == 0));
          // 0 means false and any other number means true. A missing attribute gives an empty
          // string, which Convert.ToInt16 rejects, so the catch defaults apply.
          _showOnlyUSBPorts = (!(Convert.ToInt16(docRoot.GetAttribute("ShowOnlyUSBPorts")) == 0));
        }
      }
      catch
      {
        // Exception in reading the config file, use the defaults
        _commLogVisible = false;
        // When the file is missing or unreadable, the comm log is hidden and only instrument ports
        // are listed.
        _showOnlyUSBPorts = true;
      }
      _Instance = this; // Mark the instance as active.
    }

    #endregion

    #region IConfigFile interface

    public bool CommLogVisible
    {
        get { return _commLogVisible; }
    }

    public bool ShowOnlyUSBPorts
    {
        get { return _showOnlyUSBPorts; }
    }

    #endregion
  }
}
