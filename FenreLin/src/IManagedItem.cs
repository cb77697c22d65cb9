using System;

namespace FenreLin
{
    public interface IManagedItem
    {
        string ID { get; set; }
    }

    public class ItemEventArgs : EventArgs
    {
        public IManagedItem Item { get; private set; }

        public ItemEventArgs(IManagedItem item)
        {
            this.Item = item;
        }
    }
}
