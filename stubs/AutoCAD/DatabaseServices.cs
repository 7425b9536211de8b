// A stand-in for AutoCAD's LISP values and attributes, not AutoCAD itself: the members that
// MPTRibbon and the console host call.
using System;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public struct TypedValue
    {
        public TypedValue(int typeCode, object value = null)
        {
            TypeCode = typeCode;
            Value = value;
        }

        public int TypeCode { get; private set; }

        public object Value { get; private set; }
    }

    public class ResultBuffer
    {
        private readonly TypedValue[] values;

        public ResultBuffer(params TypedValue[] values)
        {
            this.values = values;
        }

        public TypedValue[] AsArray()
        {
            return (TypedValue[])values.Clone();
        }
    }
}

namespace Autodesk.AutoCAD.Runtime
{
    public enum LispDataType { Nil, Text, Int32 }

    /// <summary>Created and initialized when the host loads the assembly; Terminate runs at exit.</summary>
    public interface IExtensionApplication
    {
        void Initialize();
        void Terminate();
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string globalName) { GlobalName = globalName; }

        public string GlobalName { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class LispFunctionAttribute : Attribute
    {
        public LispFunctionAttribute(string globalName) { GlobalName = globalName; }

        public string GlobalName { get; private set; }
    }
}
