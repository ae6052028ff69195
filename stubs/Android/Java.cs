// Stand-in for Mono.Android's Java.Lang and Java.Interop: Java.Lang.Object (the base of the app's
// JSBridge and DragItem, and what adapters hand out), Runnable (ReorderListViewRenderer posts one to
// the main looper), ICharSequence (TextView.TextFormatted), SecurityException (what writing a
// system setting without the grant throws), IndexOutOfBoundsException (a span outside its text),
// and the [Export] attribute JSBridge puts on the method the page script calls. There is no Java
// VM: these are plain .NET objects.
using System;

namespace Java.Lang
{
    /// <summary>The root of every Java-side object (a plain .NET object here).</summary>
    public class Object
    {
    }

    public interface IRunnable
    {
        void Run();
    }

    /// <summary>A Runnable that runs the given action.</summary>
    public class Runnable : Object, IRunnable
    {
        private readonly Action _handler;

        public Runnable(Action handler)
        {
            _handler = handler ?? throw new ArgumentNullException(nameof(handler));
        }

        public void Run()
        {
            _handler();
        }
    }

    /// <summary>Text, plain or with spans; its ToString() is the text.</summary>
    public interface ICharSequence
    {
    }

    /// <summary>The root of Java exceptions.</summary>
    public class Throwable : System.Exception
    {
        public Throwable(string message) : base(message)
        {
        }
    }

    public class SecurityException : Throwable
    {
        public SecurityException(string message) : base(message)
        {
        }
    }

    public class IndexOutOfBoundsException : Throwable
    {
        public IndexOutOfBoundsException(string message) : base(message)
        {
        }
    }
}

namespace Java.Interop
{
    /// <summary>Exports a method to Java under the given name (page script calls it by that name).</summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor, AllowMultiple = false)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
