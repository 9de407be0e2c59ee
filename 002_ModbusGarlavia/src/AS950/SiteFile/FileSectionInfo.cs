/*
 * Records a site file section's type, byte position and size; the parameterless constructor starts
 * the type at FileSectionType.Invalid.
 */
using System.Diagnostics.CodeAnalysis;
using Modbus.Garlavia.AS950.Enumerations;

namespace Modbus.Garlavia.AS950.SiteFile
{
    internal class FileSectionInfo
    {
        public FileSectionInfo()
        {
            // FilePosition -1 and SectionSize 0 remain until a caller assigns them.
            SectionType = FileSectionType.Invalid;
            FilePosition = -1;
            SectionSize = 0;
        }

        public FileSectionInfo(Modbus.Garlavia.AS950.Enumerations.FileSectionType sectionType)
        {
            SectionType = sectionType;
            FilePosition = -1;
            SectionSize = 0;
        }

        public Modbus.Garlavia.AS950.Enumerations.FileSectionType SectionType { get; set; }

        public long FilePosition { get; set; }

        public long SectionSize { get; set; }
    }
}
