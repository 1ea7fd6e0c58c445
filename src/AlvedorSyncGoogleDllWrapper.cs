/*
 * Wraps an external assembly so the service can call its class by method name: the constructor
 * binds the class wrapper and hands it the logger at once, then SetConfig and Run forward their
 * arguments. SyncService calls SetConfig right before each Run, so the wrapped class gets fresh
 * settings every sync.
 */
using ALVEDOR.Logging;
using Alvedor.bnNETServiceBasics.Settings.Contracts;
using Alvedor.bnNETServiceBasics.Wrapper;
using Alvedor.bnNETServiceBasics.Wrapper.BaseClasses;

namespace bnNetGoogleCalendarSyncService
{
    class AlvedorSyncGoogleDllWrapper : AlvedorAssemblyWrapper
    {
        private readonly AlvedorClassWrapper _alvedorSyncGoogleClassWrapper;
        public AlvedorSyncGoogleDllWrapper(ILogger logger, IBasicServiceSettings basicServiceSettings) 
            : base(logger, basicServiceSettings, "bnNETSyncGOOGLE.dll")
        {
			//Klasse instanziieren
            _alvedorSyncGoogleClassWrapper = new AlvedorClassWrapper(logger, basicServiceSettings, this, "bnNETSyncGOOGLE.alvedorSyncGOOGLE");
		
            // Called here so the wrapped class has the logger before any other forwarded call.
            SetLogger();
        }

        public void SetLogger()
        {
            Logger.LogTrace($"{nameof(AlvedorSyncGoogleDllWrapper)}.{nameof(SetLogger)}()");
            // nameof(SetLogger) is the name dispatched to the wrapped class, so renaming this
            // method changes the call target too.
            _alvedorSyncGoogleClassWrapper.CallVoidMethod(nameof(SetLogger), Logger); 
        }
        
        public void SetConfig(string connectionstring, string appPath, string loginInfo, string dbPath, int syncWeeksFuture)
        {
            // Connection string and dbPath are masked because SyncService passes the connection
            // string for both.
            Logger.LogTrace($"{nameof(AlvedorSyncGoogleDllWrapper)}.{nameof(SetConfig)}(***, {appPath}, {loginInfo}, ***, {syncWeeksFuture})");
            _alvedorSyncGoogleClassWrapper.CallVoidMethod(nameof(SetConfig), connectionstring, appPath, loginInfo, dbPath, syncWeeksFuture);
        }

        public void Run()
        {
            Logger.LogTrace($"{nameof(AlvedorSyncGoogleDllWrapper)}.{nameof(Run)}()");
            // The forwarded name is the literal "Running", so renaming Run leaves the call
            // unchanged.
            _alvedorSyncGoogleClassWrapper.CallVoidMethod("Running");
        }
    }
}
