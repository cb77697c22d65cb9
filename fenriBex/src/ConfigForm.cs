/*
 * Dialog that exposes the connection string, batch size and two checkbox options through getters,
 * each of which reads its control's current value when called.
 */
using System;
using System.Windows.Forms;

namespace fenriBex
{
    /// <summary>
    /// This is the configuration dialog of the SQL to SMS module.
    /// </summary>
    public partial class ConfigForm : Form
    {
        public ConfigForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }
      public string GetConnectionString()
      {
            return ConnectionString.Text;
      }
        public bool UpdateAfterSelect()
        {
            return UPDATEAFTERSELECT.Checked;
        } 
      /// <summary>
      /// Falls back to 5000 when the text is not a whole number, overflows Int32 or is below 1. For
      /// example, "abc", "0" and "99999999999" all give 5000, while "250" gives 250.
      /// </summary>
      public int GetBatchSize()
      {
          int retVal = 5000;
          try
          {
              retVal = Int32.Parse(BATCHSIZE.Text);
              if (retVal < 1)
              {
                  retVal = 5000;
              }
          }
          catch
          {
              return retVal;
          }
          return retVal;
      }
        public bool StoreMessageReferences()
        {
            return STOREREFINFO.Checked;
        }

    }
    }
