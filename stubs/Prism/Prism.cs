// Stand-in for Prism.DryIoc (with the Prism.Core and Prism.Wpf parts it brings), which is not
// served here: the members that the desktop program calls, so that it builds off Windows. On
// Windows the real package is referenced instead. Bindings, commands, a small container, modules,
// regions and the view-model locator work plainly; nothing more of Prism is here.
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using Prism.Ioc;
using Prism.Modularity;

[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.DryIoc")]
[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Mvvm")]
[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Regions")]

namespace Prism.Mvvm
{
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value)) return false;
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// AutoWireViewModel sets a view's DataContext to its view-model, resolved from the container:
    /// Views.X takes ViewModels.XViewModel, or ViewModels.X when X already ends in ViewModel's name.
    /// </summary>
    public static class ViewModelLocator
    {
        public static readonly DependencyProperty AutoWireViewModelProperty = DependencyProperty.RegisterAttached(
            "AutoWireViewModel", typeof(bool), typeof(ViewModelLocator), new PropertyMetadata(false, (d, e) =>
            {
                if (!(bool)e.NewValue || d is not FrameworkElement view) return;
                var name = view.GetType().FullName!.Replace(".Views.", ".ViewModels.");
                var type = view.GetType().Assembly.GetType(name.EndsWith("View") ? name + "Model" : name + "ViewModel");
                if (type != null) view.DataContext = ContainerLocator.Container.Resolve(type);
            }));

        public static bool GetAutoWireViewModel(DependencyObject obj) => (bool)obj.GetValue(AutoWireViewModelProperty);

        public static void SetAutoWireViewModel(DependencyObject obj, bool value) => obj.SetValue(AutoWireViewModelProperty, value);
    }
}

namespace Prism.Commands
{
    public class DelegateCommand : ICommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        /// <summary>
        /// Prism throws ArgumentNullException for a null execute or canExecute delegate, but this
        /// stub accepts both: a null canExecute counts as always true, and a null execute fails
        /// only when the command runs.
        /// </summary>
        public DelegateCommand(Action execute, Func<bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute ?? (() => true);
        }

        public event EventHandler CanExecuteChanged;

        public void Execute() => _execute();

        public bool CanExecute() => _canExecute();

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        void ICommand.Execute(object parameter) => Execute();

        bool ICommand.CanExecute(object parameter) => CanExecute();
    }

    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _execute;

        public DelegateCommand(Action<T> execute) => _execute = execute;

        /// <summary>
        /// In this stub CanExecute is always true, the event never fires and there is no
        /// RaiseCanExecuteChanged, whereas Prism's DelegateCommand&lt;T&gt; offers both.
        /// </summary>
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public void Execute(T parameter) => _execute(parameter);

        void ICommand.Execute(object parameter) => Execute((T)parameter);

        bool ICommand.CanExecute(object parameter) => true;
    }
}

namespace Prism.Ioc
{
    public interface IContainerProvider
    {
        object Resolve(Type type);
    }

    public interface IContainerRegistry
    {
        IContainerRegistry RegisterInstance(Type type, object instance);
        IContainerRegistry RegisterSingleton(Type from, Type to);
    }

    public static class IoCExtensions
    {
        public static T Resolve<T>(this IContainerProvider provider) => (T)provider.Resolve(typeof(T));

        public static IContainerRegistry RegisterInstance<T>(this IContainerRegistry registry, T instance) => registry.RegisterInstance(typeof(T), instance);

        public static IContainerRegistry RegisterSingleton<T>(this IContainerRegistry registry) => registry.RegisterSingleton(typeof(T), typeof(T));
    }

    public static class ContainerLocator
    {
        public static IContainerProvider Container { get; internal set; }
    }

    /// <summary>
    /// Singletons and instances by type; any other class is built through its widest constructor.
    /// </summary>
    internal class Container : IContainerProvider, IContainerRegistry
    {
        private readonly Dictionary<Type, object> _instances = new();
        private readonly Dictionary<Type, Type> _singletons = new();

        public IContainerRegistry RegisterInstance(Type type, object instance)
        {
            _instances[type] = instance;
            return this;
        }

        public IContainerRegistry RegisterSingleton(Type from, Type to)
        {
            _singletons[from] = to;
            return this;
        }

        public object Resolve(Type type)
        {
            if (_instances.TryGetValue(type, out var instance)) return instance;
            var concrete = _singletons.TryGetValue(type, out var to) ? to : type;
            var constructor = concrete.GetConstructors().OrderByDescending(x => x.GetParameters().Length).First();
            instance = constructor.Invoke(constructor.GetParameters().Select(x => Resolve(x.ParameterType)).ToArray());
            if (_singletons.ContainsKey(type)) _instances[type] = instance;
            return instance;
        }
    }
}

namespace Prism.Modularity
{
    public interface IModule
    {
        void RegisterTypes(IContainerRegistry containerRegistry);
        void OnInitialized(IContainerProvider containerProvider);
    }

    public interface IModuleCatalog
    {
        IModuleCatalog AddModule(Type moduleType);
    }

    public static class ModuleCatalogExtensions
    {
        public static IModuleCatalog AddModule<T>(this IModuleCatalog catalog) where T : IModule => catalog.AddModule(typeof(T));
    }

    internal class ModuleCatalog : IModuleCatalog
    {
        public List<Type> Modules { get; } = new();

        public IModuleCatalog AddModule(Type moduleType)
        {
            Modules.Add(moduleType);
            return this;
        }
    }
}

namespace Prism.Regions
{
    public interface IRegionManager
    {
        IRegionManager RegisterViewWithRegion(string regionName, Type viewType);
    }

    /// <summary>
    /// RegionName marks a ContentControl as a region; a view registered with that name is shown in
    /// it, resolved from the container.
    /// </summary>
    public class RegionManager : IRegionManager
    {
        private static readonly Dictionary<string, Type> Views = new();
        private static readonly Dictionary<string, ContentControl> Regions = new();

        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
            "RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(null, (d, e) =>
            {
                if (d is not ContentControl control) return;
                Regions[(string)e.NewValue] = control;
                Show((string)e.NewValue);
            }));

        public static string GetRegionName(DependencyObject obj) => (string)obj.GetValue(RegionNameProperty);

        public static void SetRegionName(DependencyObject obj, string value) => obj.SetValue(RegionNameProperty, value);

        public IRegionManager RegisterViewWithRegion(string regionName, Type viewType)
        {
            Views[regionName] = viewType;
            Show(regionName);
            return this;
        }

        private static void Show(string regionName)
        {
            if (Regions.TryGetValue(regionName, out var control) && Views.TryGetValue(regionName, out var view))
            {
                control.Content = ContainerLocator.Container.Resolve(view);
            }
        }
    }
}

namespace Prism.DryIoc
{
    using Prism.Regions;

    /// <summary>
    /// On start-up: the container, the program's registrations, its modules, then the shell.
    /// </summary>
    public abstract class PrismApplication : Application
    {
        public IContainerProvider Container { get; private set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            var container = new Prism.Ioc.Container();
            ContainerLocator.Container = Container = container;
            container.RegisterInstance(typeof(IContainerProvider), container);
            container.RegisterSingleton(typeof(IRegionManager), typeof(RegionManager));
            RegisterTypes(container);
            var catalog = new ModuleCatalog();
            ConfigureModuleCatalog(catalog);
            // Modules are built with Activator.CreateInstance, so each needs a parameterless
            // constructor here, while Prism resolves them from the container. Their RegisterTypes
            // also runs before CreateShell in this stub, whereas Prism creates the shell first and
            // then registers and initializes each module.
            var modules = catalog.Modules.Select(x => (IModule)Activator.CreateInstance(x)).ToList();
            modules.ForEach(x => x.RegisterTypes(container));
            var shell = CreateShell();
            modules.ForEach(x => x.OnInitialized(container));
            MainWindow = shell;
            shell?.Show();
        }

        protected abstract Window CreateShell();

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected virtual void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
        {
        }
    }
}
