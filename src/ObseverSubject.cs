/*
 * Observers added with Attach are called in attach order by Notify. The list allows duplicates, so
 * an observer attached twice is notified twice.
 */
using System.Collections.Generic;

namespace ObserverPattern
{
    public interface IObserver
    {
        void OnNotify();
    }

    public class ObseverSubject
    {
        private List<IObserver> observers = new List<IObserver>();

        public void Attach(IObserver observer)
        {
            observers.Add(observer);
        }

        public void Notify()
        {
            foreach (IObserver observer in observers)
            {
                observer.OnNotify();
            }
        }
    }
}
