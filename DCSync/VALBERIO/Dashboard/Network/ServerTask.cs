/*
 * Describes server jobs and their outcomes in a form that can be exchanged as XML. A ServerTask
 * takes its type from the kind of object it is built from. Its result is a set of bits that can be
 * replaced, combined and tested. ServerTaskList is the XML root holding the tasks, and ToList and
 * Load carry a single task into and out of that form.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using VALBERIO.Sync;

namespace VALBERIO.Dashboard.Network
{
    [XmlRoot("ServerTasks")]
    public sealed class ServerTaskList
    {
        private List<ServerTask> _tasks;

        [XmlElement("Task")]
        public List<ServerTask> Tasks {
            get
            {
                // The list is created on first access, so Add and Load work even when no list was
                // deserialized.
                if (_tasks == null) {
                    _tasks = new List<ServerTask>();
                }
                return _tasks;
            }
            set
            {
                _tasks = value;
            }
        }

        public void Add(object task)
        {
            // Each item is wrapped in a new ServerTask, so adding a ServerTask stores a copy of
            // it.
            Tasks.Add(new ServerTask(task));
        }
    }

    [XmlRoot("Task")]
    public class ServerTask
    {
        private SvrTaskType _type;
        private SvrTaskResult _rslt;        
        private string _msg = "";

        [XmlIgnore]        
        public SvrTaskType Type {
            get { return _type; }
            set { _type = value; }
        }

        [XmlElement("Type")]
        public string Type_Str
        {
            get { return ((int)_type).ToString(); }
            set { _type = (SvrTaskType)XVH.StrToInt(value); }
        }

        [XmlElement("Result")]
        public string Result_Str
        {
            get { return ((int)_rslt).ToString(); }
            set { _rslt = (SvrTaskResult)XVH.StrToInt(value); }
        }

        [XmlElement("Message")]
        public string Message {
            get { return _msg; }
            set { _msg = XVH.Trim(value); }
        }
        
        public ServerTask()
        {            
        }
        public ServerTask(object task)
        {
            if (task is DCDataFileDevice) {
                _type = SvrTaskType.NetDataFile;
            }
            else if (task is LookupFileEx) {
                _type = SvrTaskType.LookupUpdate;
            }
            else
            {
                ServerTask st = task as ServerTask;
                if (st != null)
                {
                    _type = st._type;
                    _msg = st._msg;
                    _rslt = st._rslt;                                        
                }
                else {
                    // Any object type other than the three handled above is rejected.
                    throw new ApplicationException("ServerTaskAbs doesn't support object type.");
                }
            }
        }

        public SvrTaskResult GetMainResult() {
            // Keeps only the low 16 bits, masking off higher bits added by AppendResult. For
            // example, 0x10002 gives 0x2.
            return _rslt & (SvrTaskResult)0xFFFF;
        }
        
        public bool HasResult(SvrTaskResult result) {
            // Returns true only when every bit of result is present.
            return (_rslt & result) == result;
        }
        
        public void SetResult(SvrTaskResult result) {
            _rslt = result;
        }

        public void AppendResult(SvrTaskResult result) {
            _rslt |= result;
        }

        public ServerTaskList ToList()
        {
            ServerTaskList tl = new ServerTaskList();
            tl.Add(this);
            return tl;
        }
        public static ServerTask Load(ServerTaskList tl) {
            // Returns only the first task, and null for a null or empty list.
            return (tl == null || tl.Tasks.Count == 0) ? null : tl.Tasks[0];
        }
    }
}
