/*
 * Extends NetDCDataFile with ready and active flags, both false until set, and the FileSource that
 * owns the file.
 */
using System.Text;
using System.Windows.Forms;

namespace VALBERIO.Sync
{
    internal sealed class UsbDCDataFile : NetDCDataFile
    {
        public UsbDCDataFile(string file, FileSource source) : base(file) 
        { 
            // Owner comes from construction; SetOwner can replace it later.
            SetOwner(source);
        }

        bool isReady = false;
        public bool GetIsReady() { return isReady; }
        public void SetIsReady(bool value) { isReady = value; }

        bool isActive = false;
        public bool GetIsActive() { return isActive; }
        public void SetIsActive(bool value) { isActive = value; }

        FileSource owner = null;
        public FileSource GetOwner() { return owner; }
        public void SetOwner(FileSource value) { owner = value; }

        public void AppendMessage(string text)
        {
            StringBuilder bdr = new StringBuilder(Message);
            // A space always precedes the text: "a" plus "b" gives "a b", and an empty message
            // gives " b".
            bdr.Append(' ').Append(text);
            this.Message = bdr.ToString();
        }
    }
}
