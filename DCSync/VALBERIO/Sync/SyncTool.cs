using System;
using VALBERIO.Sync.DCRapiOps;

namespace VALBERIO.Sync
{
    internal static class SyncTool
    {
        /// <summary>
        /// Runs one device operation on the calling (pool) thread. An error ends the operation: its
        /// message goes to the progress view and the window is enabled again. done always runs.
        /// </summary>
        public static void Run(Action<RapiOps> op, RapiOps ops, Action done)
        {
            try
            {
                op(ops);
            }
            catch (Exception e)
            {
                TaskReport.Run(e.Message, false);
                DC.SetUIEnabled(true);
            }
            finally
            {
                done();
            }
        }
    }
}
