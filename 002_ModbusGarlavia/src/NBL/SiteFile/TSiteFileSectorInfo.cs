/*
 * Holds one sector table entry: its ID, absolute stream position and byte length. A new entry
 * starts at position -1 and size 0, which the reader's presence checks reject, and
 * GetFileSectorIDList gives the writer its sector order.
 */
using System;
using System.Collections.Generic;

namespace Modbus.Garlavia.NBL.SiteFile
{
  class TSiteFileSectorInfo
  {
    public eFileSectorID FileSectorID;
    public Int64 FilePosition;
    public Int64 SectorSize;

    public TSiteFileSectorInfo()
    {
      this.FileSectorID = eFileSectorID.Invalid;
      this.FilePosition = -1;
      this.SectorSize = 0;
    }
    public TSiteFileSectorInfo(eFileSectorID fileSectorID)
    {
      this.FileSectorID = fileSectorID;
      this.FilePosition = -1;
      this.SectorSize = 0;
    }
    public static IList<eFileSectorID> GetFileSectorIDList()
    {
      IList<eFileSectorID> retList = new List<eFileSectorID>();
      foreach (eFileSectorID id in Enum.GetValues(typeof(eFileSectorID)))
      {
        retList.Add(id);
      }
      return retList;
    }
  } // TSiteFileSectorInfo



}
