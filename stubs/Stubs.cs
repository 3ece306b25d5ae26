// Stands in for the time tracker that loads the plug-in and for the CAD application.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Finkit.ManicTime.Common.Win32.COM;
using Finkit.ManicTime.Shared.Plugins;
using ManicTime.Client.Tracker.EventTracking.Publishers.ApplicationTracking;

namespace Finkit.ManicTime.Shared.Plugins
{
    public class PluginAttribute : Attribute { }
    public interface IServiceRegistry { void RegisterInstance<T>(T instance); }
}

namespace ManicTime.Client.Tracker.EventTracking.Publishers.ApplicationTracking
{
    public interface IDocumentRetreiver { DocumentInfo GetDocument(ApplicationInfo application); }
    public class ApplicationInfo { public string ProcessName; }
    public class DocumentInfo { public string DocumentGroupName, DocumentName, DocumentType; }
}

namespace ManicTime.Client.Tracker.Win.EventTracking.Publishers.ApplicationTracking.Handlers.DocumentTracking
{
    public enum DocumentCacheOption { CacheByDocumentName }
    public class DocumentRetreiverAttribute : Attribute { public DocumentCacheOption DocumentCacheOption; }

    public abstract class DocumentRetreiverBase : IDocumentRetreiver
    {
        public DocumentInfo GetDocument(ApplicationInfo application) => CheckForProcess(application) ? GetDocumentInfo(application) : null;
        protected abstract bool CheckForProcess(ApplicationInfo application);
        protected abstract DocumentInfo GetDocumentInfo(ApplicationInfo application);
    }
}

namespace Finkit.ManicTime.Common.Win32.COM
{
    public static class MarshalEx
    {
        public static Dictionary<string, object> RunningObjects = new Dictionary<string, object>();
        public static object GetActiveObject(string progId) => RunningObjects[progId];
    }

    public static class ReflectionDynamicWrapperExtension { public static dynamic toKc8SpTiVY(object value) => value; }
}

public class CadApplication { public CadDocument c9RUK; }
public class CadDocument { public string cyVis; }

public class Host : IServiceRegistry
{
    private IDocumentRetreiver retriever;

    public Host(Assembly plugin)
    {
        foreach (var type in plugin.GetTypes().Where(t => t.IsDefined(typeof(PluginAttribute))))
            Activator.CreateInstance(type, this);
    }

    public void RegisterInstance<T>(T instance)
    {
        if (instance is IDocumentRetreiver documentRetreiver)
            retriever = documentRetreiver;
    }

    // Publishes a CAD application with this document open, then asks the retriever.
    public DocumentInfo Track(string processName, string path)
    {
        MarshalEx.RunningObjects["Inventor.Application"] = new CadApplication { c9RUK = new CadDocument { cyVis = path } };
        return retriever.GetDocument(new ApplicationInfo { ProcessName = processName });
    }

    public static void Main(string[] args)
    {
        var document = new Host(Assembly.LoadFrom(args[0])).Track(args[1], args[2]);
        Console.WriteLine(document == null ? "no document" : $"{document.DocumentType}: {document.DocumentGroupName}, {document.DocumentName}");
    }
}
