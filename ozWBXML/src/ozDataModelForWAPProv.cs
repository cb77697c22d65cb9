using System;
using System.Collections.Generic;

namespace ozWBXML
{
    /// <summary>
    /// The provisioning data model read from WAPProvDataModel.txt: the root characteristics with
    /// their parms and sub-characteristics.
    /// </summary>
    public class ozDataModelForWAPProv
    {
        public List<ozChsAndParms> rootCharacteristics = new List<ozChsAndParms>();

        public void AddRootChs(ozChsAndParms chs)
        {
            rootCharacteristics.Add(chs);
        }
    }

    /// <summary>
    /// One characteristic of the data model with its least and most occurrences (-1: no limit).
    /// </summary>
    public class ozChsAndParms
    {
        public string name;
        public int minOccurs;
        public int maxOccurs;
        public List<ozChsAndParms> characteristics = new List<ozChsAndParms>();
        public List<ozOneParmData> parms = new List<ozOneParmData>();

        public ozChsAndParms(string name, int minOccurs, int maxOccurs)
        {
            this.name = name;
            this.minOccurs = minOccurs;
            this.maxOccurs = maxOccurs;
        }

        public void AddCharacteristic(ozChsAndParms chs)
        {
            characteristics.Add(chs);
        }

        public void AddParmData(ozOneParmData parm)
        {
            parms.Add(parm);
        }
    }

    /// <summary>
    /// One parm of a characteristic with its least and most occurrences (-1: no limit).
    /// </summary>
    public class ozOneParmData
    {
        public string name;
        public int minOccurs;
        public int maxOccurs;

        public ozOneParmData(string name, int minOccurs, int maxOccurs)
        {
            this.name = name;
            this.minOccurs = minOccurs;
            this.maxOccurs = maxOccurs;
        }
    }
}
