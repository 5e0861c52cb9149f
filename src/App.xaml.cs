/*
 * Builds the Autofac container that the windows resolve repositories and the structure check from,
 * and disposes it on exit.
 */
using Autofac;
using Autofac.Core;
using Talvovan.DgisWorldship.Repository;
using System.Windows;

namespace Talvovan.DgisWorldship
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {

        public static IContainer Container;

        protected override void OnStartup(System.Windows.StartupEventArgs e)
        {

            base.OnStartup(e);
            var builder = new ContainerBuilder();
            
            // OdbcRepo is registered as one shared instance, so every Resolve returns the same
            // object; OleDbRepo and StructurePolicy get a new instance per Resolve.
            builder.RegisterInstance(new OdbcRepo());
            builder.RegisterType<OleDbRepo>().AsSelf();
            builder.RegisterType<StructurePolicy>().AsSelf();      
            Container = builder.Build();
        }

        protected override void OnExit(System.Windows.ExitEventArgs e)
        {
            Container.Dispose();
            // After this, any App.Container.Resolve call would hit a null reference.
            Container = null;
        }
    }
}
