// Stand-in for the VSTO runtime (Microsoft.Office.Tools and Microsoft.VisualStudio.Tools.Applications.Runtime):
// the members that the add-in's generated code calls, and Load/Unload, by which a host drives VSTO's order.
using System;
using Microsoft.Office.Core;

namespace Microsoft.VisualStudio.Tools.Applications.Runtime
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class StartupObjectAttribute : Attribute
    {
        public StartupObjectAttribute(int number) { }
    }
}

namespace Microsoft.Office.Tools
{
    /// <summary>Cached data of a document; a host serves one through its service provider, or none</summary>
    public interface IDataHost
    {
        bool IsCacheInitialized { get; }
        void FillCachedData(object hostItem);
        void StartCaching(object hostItem, string memberName);
        void StopCaching(object hostItem, string memberName);
        bool IsCached(object hostItem, string memberName);
        bool NeedsFill(object hostItem, string memberName);
    }

    public class Factory
    {
        /// <summary>
        /// Every argument is ignored and the collection holds no panes, its BeginInit, EndInit and
        /// Dispose doing nothing, unlike VSTO's, which keeps and shows the add-in's task panes.
        /// </summary>
        public CustomTaskPaneCollection CreateCustomTaskPaneCollection(IServiceProvider serviceProvider, object hostItemProvider,
            string primaryCookie, string identifier, object containerComponent) => new CustomTaskPaneCollection();
    }

    public sealed class CustomTaskPaneCollection : IDisposable
    {
        public void BeginInit() { }
        public void EndInit() { }
        public void Dispose() { }
    }

    public abstract class AddInBase
    {
        private readonly IServiceProvider serviceProvider;

        protected AddInBase(Factory factory, IServiceProvider serviceProvider, string primaryCookie, string identifier)
        {
            this.serviceProvider = serviceProvider;
        }

        public event EventHandler Startup;
        public event EventHandler Shutdown;

        protected IDataHost DataHost => (IDataHost)serviceProvider.GetService(typeof(IDataHost));

        protected T GetHostItem<T>(Type type, string primaryCookie) => (T)serviceProvider.GetService(type);

        protected virtual void Initialize() { }
        protected virtual void InitializeDataBindings() { }
        protected virtual IRibbonExtensibility CreateRibbonExtensibilityObject() => null;
        protected virtual void FinishInitialization() { }
        protected void BeginInit() { }
        protected void EndInit() { }
        protected void OnStartup() => Startup?.Invoke(this, EventArgs.Empty);
        protected virtual void OnShutdown() => Shutdown?.Invoke(this, EventArgs.Empty);

        /// <summary>Loads the add-in as Office does: the ribbon is asked for before Startup</summary>
        public IRibbonExtensibility Load()
        {
            Initialize();
            InitializeDataBindings();
            IRibbonExtensibility ribbon = CreateRibbonExtensibilityObject();
            FinishInitialization();
            return ribbon;
        }

        public void Unload() => OnShutdown();
    }
}
