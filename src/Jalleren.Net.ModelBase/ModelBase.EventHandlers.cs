/*
 * Tracks property-change notifications and per-field validation messages stored in a dictionary.
 * EnqueueError adds a message to a field's list, and DequeueError clears that whole list. HasError
 * is true while any field has an entry. Errors is virtual, so an override changes the store all
 * three use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Jalleren.Net.ModelBase
{
    public partial class ModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
    }

    public partial class ModelBase
    {
        public virtual IDictionary<String, List<String>> Errors
        {
            get
            {
                return errors;
            }
        }

        public virtual Boolean HasError
        {
            get
            {
                // The null check covers overrides of Errors that return null.
                return Errors != null && Errors.Count > 0;
            }
        }

        protected IDictionary<String, List<String>> errors = new Dictionary<String, List<String>>();
    }

    public partial class ModelBase
    {
        /// <summary>
        /// When called from a property setter with no argument, caller becomes that property's
        /// name.
        /// </summary>
        public void NotifyPropertyChanged([CallerMemberName] String caller = "")
        {
            // Null when nothing subscribes.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(caller));
            }
        }
    }

    public partial class ModelBase
    {
        public void EnqueueError(String field, String message)
        {
            // Two calls for "Age" leave Errors["Age"] holding both messages, in call order.
            if (Errors.ContainsKey(field))
            {
                Errors[field].Add(message);
            }
            else
            {
                Errors.Add(field, new List<String> { message });
            }
        }

        public void DequeueError(String field)
        {
            // An unknown field is ignored.
            if (Errors.ContainsKey(field))
            {
                Errors.Remove(field);
            }
        }
    }
}
