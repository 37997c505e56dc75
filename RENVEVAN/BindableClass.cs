/*
 * Keeps property values in a name-keyed dictionary so that derived classes can back their
 * properties with Get and Set, which raise PropertyChanged and mark the object modified only when
 * a value really changes. Validation goes through VerifyPropertyError, which derived classes
 * override. IsValid gathers its messages for each stored key into errorMessage, and the
 * IDataErrorInfo members expose them to bindings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RENVEVAN
{
    public class BindableClass : INotifyPropertyChanged, IDataErrorInfo
    {
        public bool isModified = false;
        protected Dictionary<string, object> _properties = new Dictionary<string,object>();
        /// <summary>
        /// A missing key and a stored null both give default(T), for example 0 for an int property.
        /// </summary>
        protected T Get<T>([System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            object valueObject = null;
            if (_properties.TryGetValue(name, out valueObject))
            {
                if (valueObject != null)
                    return (T)valueObject;
                else return default(T);
            }
            else return default(T);
            
        }
        public void Set<T>(T value, [System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            // Because the check compares against Get, setting null or default on a never-stored
            // name adds no key and raises no event.
            if (object.Equals(value, Get<T>(name)))
                return;
            _properties[name] = value;
            OnPropertyChanged(name);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // The flag is set before handlers run, so they already see it true. Nothing here
            // resets it.
            isModified = true;
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }

        }
        public string errorMessage = string.Empty;
        public bool IsValid()
        {

            errorMessage = string.Empty;
            string tempMessage = string.Empty;
            // Only names that have been Set at least once are checked, so a property that was
            // never assigned skips validation.
            foreach (string propertyName in _properties.Keys)
            {
                tempMessage = VerifyPropertyError(propertyName);
                if (!string.IsNullOrWhiteSpace(tempMessage))
                {
                    errorMessage += tempMessage + "\r\n";
                }

            }

            return string.IsNullOrWhiteSpace(errorMessage);
        }
        public virtual string VerifyPropertyError(string propertyName)
        {
            return string.Empty;
        }

        #region IDataErrorInfo interface
        public string Error
        {
            get { return errorMessage; }
        }
        public string this[string columnName]
        {
            get
            {
                // Per-column validation clears errorMessage, so Error reads empty until IsValid
                // runs again.
                errorMessage = string.Empty;
                return VerifyPropertyError(columnName);
            }
        }

        #endregion
        public void CopyTo(BindableClass destination)
        {
            try
            {
                foreach (string key in _properties.Keys)
                {
                    // Passing the key as the name sets the same named slot on the destination,
                    // which raises events only for values that differ. If a Set throws, the catch
                    // ends the loop and keeps the keys already copied.
                    destination.Set(_properties[key], key);
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
