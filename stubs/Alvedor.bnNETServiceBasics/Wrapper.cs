// Stand-in for the maker's service library Alvedor.bnNETServiceBasics: the database connection
// of the App.config section and the loading of outside DLLs by reflection.
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Reflection;
using ALVEDOR.Logging;
using Alvedor.bnNETServiceBasics.Settings.Contracts;
using Alvedor.bnNETServiceBasics.Wrapper.BaseClasses;
using Alvedor.bnNETServiceBasics.Wrapper.Basics.Enums;

namespace Alvedor.bnNETServiceBasics.Wrapper.Basics.Enums
{
    public enum DatebaseFamily
    {
        MicrosoftSqlServer
    }
}

namespace Alvedor.bnNETServiceBasics.Wrapper.Basics
{
    public class BasicsWrapper
    {
        private readonly string _section;

        public BasicsWrapper(string section)
        {
            _section = section;
        }

        /// <summary>
        /// The section's value under the family's name.
        /// </summary>
        public string GetDbConnectionstring(DatebaseFamily family)
        {
            return ((NameValueCollection)ConfigurationManager.GetSection(_section))[family.ToString()];
        }
    }
}

namespace Alvedor.bnNETServiceBasics.Wrapper.BaseClasses
{
    public abstract class AlvedorAssemblyWrapper
    {
        protected AlvedorAssemblyWrapper(ILogger logger, IBasicServiceSettings basicServiceSettings, string dllFileName)
        {
            Logger = logger;
            Assembly = Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, dllFileName));
        }

        protected ILogger Logger { get; }
        public Assembly Assembly { get; }
    }
}

namespace Alvedor.bnNETServiceBasics.Wrapper
{
    public class AlvedorClassWrapper
    {
        private readonly object _instance;

        public AlvedorClassWrapper(ILogger logger, IBasicServiceSettings basicServiceSettings, AlvedorAssemblyWrapper assemblyWrapper, string typeName)
        {
            _instance = Activator.CreateInstance(assemblyWrapper.Assembly.GetType(typeName, true));
        }

        public void CallVoidMethod(string name, params object[] args)
        {
            _instance.GetType().GetMethod(name).Invoke(_instance, args);
        }
    }
}
