/*
 * Base class that supplies INotifyPropertyChanged to the models. Handlers are added and removed
 * with a compare-and-swap loop rather than a lock, and OnPropertyChanged raises the event with the
 * given property name.
 */
using System.ComponentModel;
using System.Threading;

namespace VALBERIO.Controls
{
    public abstract class NotifyPropertyChangedAbs : INotifyPropertyChanged
    {
        protected NotifyPropertyChangedAbs()
        {
        }
        
        private PropertyChangedEventHandler _PropertyChanged;
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler handler = _PropertyChanged;
                PropertyChangedEventHandler lastHandler;
                // Builds a new combined delegate from the snapshot and publishes it only if the
                // field still holds that snapshot; if another thread changed it first,
                // CompareExchange returns the newer value and the loop retries, so no concurrent
                // subscription is lost.
                do
                {
                    lastHandler = handler;
                    PropertyChangedEventHandler thisHandler = (PropertyChangedEventHandler)System.Delegate.Combine(lastHandler, value);
                    handler = Interlocked.CompareExchange(ref _PropertyChanged, thisHandler, lastHandler);
                }
                while (handler != lastHandler);
            }
            remove
            {
                PropertyChangedEventHandler handler = _PropertyChanged;
                PropertyChangedEventHandler lastHandler;
                do
                {
                    lastHandler = handler;
                    // Removing a handler that was never added leaves the list unchanged, and
                    // removing the last one leaves null.
                    PropertyChangedEventHandler thisHandler = (PropertyChangedEventHandler)System.Delegate.Remove(lastHandler, value);
                    handler = Interlocked.CompareExchange(ref _PropertyChanged, thisHandler, lastHandler);
                }
                while (handler != lastHandler);
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            // Copying to a local means a concurrent unsubscribe cannot make the field null between
            // the check and the call.
            PropertyChangedEventHandler handler = _PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
