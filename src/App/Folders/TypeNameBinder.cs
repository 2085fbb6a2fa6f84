/*
 * Sends each type name BinaryFormatter reads to the executing assembly, ignoring the stored
 * assembly name; a null result leaves default lookup.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace App.Folders
{
    internal sealed class TypeNameBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            string fullName = Assembly.GetExecutingAssembly().FullName;
            return Type.GetType(string.Format("{0}, {1}", typeName, fullName));
        }
    }
}
