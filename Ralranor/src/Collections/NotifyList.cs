/*
 * Wraps List<T> so that each add, insert, remove or clear made through this type raises
 * PropertyChanged with one name fixed at construction. These methods hide the base ones rather
 * than override them, so changes made through a List<T> reference raise nothing.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System;

namespace Ralranor.Collections
{
    public class NotifyList<T> : List<T>, INotifyPropertyChanged
    {
        /// <summary>
        /// Sent in every event; it names the owner's property, not Count or the indexer.
        /// </summary>
        private readonly string _propertyName;

        public NotifyList(string propertyName)
        {
            _propertyName = propertyName;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public new void Add(T item)
        {
            base.Add(item);
            NotifyPropertyChanged(_propertyName);
        }

        public void AddRange(List<T> item)
        {
            base.AddRange(item);
            NotifyPropertyChanged(_propertyName);
        }

        /// <summary>
        /// Raises the event even when the item is absent and nothing changed.
        /// </summary>
        public new void Remove(T item)
        {
            base.Remove(item);
            NotifyPropertyChanged(_propertyName);
        }

        public new void RemoveAll(Predicate<T> item)
        {
            base.RemoveAll(item);
            NotifyPropertyChanged(_propertyName);
        }

        public new void RemoveAt(int index)
        {
            base.RemoveAt(index);
            NotifyPropertyChanged(_propertyName);
        }

        public new void Clear()
        {
            base.Clear();
            NotifyPropertyChanged(_propertyName);
        }

        public new void Insert(int index, T item)
        {
            base.Insert(index, item);
            NotifyPropertyChanged(_propertyName);
        }

        private void NotifyPropertyChanged(String name)
        {
            // Copying the delegate first keeps a concurrent unsubscribe from nulling it between
            // check and call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
