using System;
namespace AltMetro
{
    // Hack su Settings --> String non può ereditare da Object --> wrap Managed in MyJavaConvert<String>
    internal class MyJavaConvert<T> : Java.Lang.Object
    {

        private T _value;

        public MyJavaConvert(T managedValue)
        {
            _value = managedValue;
        }

        public T Value
        {
            get { return _value; }
        }

    }
}
