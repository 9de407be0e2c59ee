using Modbus.Garlavia.FS950.Enumerations;

namespace Modbus.Garlavia.FS950.SiteFile
{
    /// <summary>
    /// This class is a container for file section information.
    /// </summary>
    class FileSectionInfo
    {
        /// <summary>
        /// Initializes all properties to default values.
        /// </summary>
        public FileSectionInfo()
        {
            SectionType = FileSectionType.Invalid;
            // A position of -1 marks a section whose location in the file has not been set.
            FilePosition = -1;
            SectionSize = 0;
        }

        /// <summary>
        /// Initializes using the specified section type.
        /// Other properties are initialized to default values.
        /// </summary>
        /// <param name="sectionType"></param>
        public FileSectionInfo(FileSectionType sectionType)
        {
            SectionType = sectionType;
            FilePosition = -1;
            SectionSize = 0;
        }

        /// <summary>
        /// Stays Invalid when the parameterless constructor is used, until a type is assigned.
        /// </summary>
        public FileSectionType SectionType { get; set; }
        public long FilePosition { get; set; }
        /// <summary>
        /// Zero until the section is measured; always paired with FilePosition.
        /// </summary>
        public long SectionSize { get; set; }
    }
}
