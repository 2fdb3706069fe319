using System;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Data.OleDb;
using System.Text;
using SelteMex.HTMLTool;

namespace SelteMex.Logging
{
	/// <summary>
	/// Writes timestamped, categorised messages to a text file, an HTML table or an OleDb database,
	/// chosen by LoggerMsgStore. File and HTML writes take a lock on the Logger type, so every
	/// instance in the process shares one lock.
	/// </summary>
	public class Logger
	{
		//=====================================================================
		// Internal Members
		// local internal variables
		private string	IndentString	= "                                                            ";
		/// <summary>
		/// Continuation lines of a multi-line message are indented by this many spaces so they line
		/// up under the message column; it must not exceed the length of IndentString or Substring
		/// throws.
		/// </summary>
		private int		LineIndent		= 49;
		private int		FNCallIndent	= 0;
		private	int		IndentLevel		= -1;
		private bool	_Indent			= false;


		/// <summary>
		/// if false the log is disabled
		/// </summary>
		private bool _bEnableLog = true;
		public bool bEnableLog
		{
			get { return _bEnableLog; }
			set { _bEnableLog = value; }
		} // bEnableLog


		/// <summary>
		/// the place where the log messages are stored
		/// </summary>
		private eLoggerMsgStore _LoggerMsgStore = eLoggerMsgStore.file;
		public eLoggerMsgStore LoggerMsgStore
		{
			get {return _LoggerMsgStore;}
			set {_LoggerMsgStore = value;}
		} // LoggerMsgStore
		//

		/// <summary>
		/// [LogFileName]
		/// </summary>
		private string _FulLogFileName = "";
		private string _defLogName = "ApplLog";
		private string _defCssName = "LoggerStyle.css";
		private string _LogFileName = null;
		/// <summary>
		/// Setting this adds an extension when the name has none and turns it into a full path, but
		/// only the first time; later assignments keep the relative name as given.
		/// </summary>
		public string LogFileName
		{
			get { return _LogFileName; }
			set
			{
				// A dot anywhere counts as an extension, so "logs.d\\app" keeps its name unchanged
				// and gets no ".log" or ".html" suffix.
				int	i = value.LastIndexOf(".");
				if (i == -1)
				{
					// The suffix depends on LoggerMsgStore at the moment of assignment, so the
					// store must be set before the file name, as the constructors do.
					switch (LoggerMsgStore)
					{
						case eLoggerMsgStore.file : _LogFileName = value + ".log";break;
						case eLoggerMsgStore.HTML : _LogFileName = value + ".html";break;
						default : _LogFileName = value;break;
					} // switch (LoggerMsgStore)
				}
				else
				{
					_LogFileName = value;
				} // if (i == -1)

			    // _FulLogFileName is filled only once, so a second assignment leaves LogFileName
			    // relative to the current directory at that time.
			    if (_LogFileName != null && _FulLogFileName == string.Empty)
                {
                    _FulLogFileName = Path.GetFullPath(_LogFileName);
                    _LogFileName = _FulLogFileName;
                }
			} // set
		} // LogFileName
		public string CssFileName = "LoggerStyle.css";


		/// <summary>
		/// if it is true the module name, method name and cs line number also stored in the first part of the message
		/// </summary>
		private bool _bFullLog = true;
		public bool bFullLog {
			get { return _bFullLog; }
			set { _bFullLog = value; }
		} // bFullLog
		//

		/// <summary>
		/// if it is true the Info(msg), Trace(msg) and Debug(msg) methods automatically
		/// add the module name, method name and cs line number to the log message
		/// </summary>
		private bool _bAutoCallPath = false;
		public bool bAutoCallPath
		{
			get { return _bAutoCallPath;}
			set { _bAutoCallPath = value; }
		} // bAutoCallPath
		//
		public eLogState LogState = eLogState.none;

		public Logger(string p_LogFileName)
		{
			// A null name falls back to "ApplLog", which becomes "ApplLog.log" because the default
			// store is file.
			if (p_LogFileName == null) LogFileName = _defLogName; else LogFileName = p_LogFileName;
		} // Logger

		public Logger(string p_LogFileName, string p_CssFileName)
		{
			// The store is set before the name so the default gets ".html" rather than ".log".
			LoggerMsgStore = eLoggerMsgStore.HTML;
			if (p_LogFileName == null) LogFileName = _defLogName; else LogFileName = p_LogFileName;
			if (p_CssFileName == null) CssFileName = _defCssName; else CssFileName = p_CssFileName;
		} // Logger

		public Logger(eLoggerMsgStore p_LoggerMsgStore, string p_LogFileName)
		{
			// Assigned before LogFileName so that the extension rule sees the requested store.
			LoggerMsgStore = p_LoggerMsgStore;
			if (p_LogFileName == null) LogFileName = _defLogName; else LogFileName = p_LogFileName;
		} // Logger

		/// <summary>
		/// Writes the start separator; calling it again while already opened writes nothing.
		/// </summary>
		public void OpenLog()
		{
			// The state check keeps repeated calls from writing a second header, which in the HTML
			// store would open a second table.
			if (LogState == eLogState.opened) return;
			LogState = eLogState.opened;
			// The first two arguments are passed as LogID and PID and reach only the DB store;
			// file and HTML ignore them.
			Write(1, 100, 0, eLoggerMsgType.StartSeparator, ">>>>>>>>>>>>>>>>>>>>>>>> Logger Started");
		} // OpenLog

		/// <summary>
		/// Writes the stop separator only after OpenLog, so the HTML table is closed exactly once.
		/// </summary>
		public void CloseLog()
		{
			if (LogState == eLogState.opened)
			{
				LogState = eLogState.closed;
				Write(1, 100, -1, eLoggerMsgType.StopSeparator, "<<<<<<<<<<<<<<<<<<<<<<<< Logger Ended");
			}
		} // CloseLog





		//		LoggerFlags	Enabled
		//		-------------------
		//		Info		true
		//		Warning		true
		//		Error		true
		//		Exception	true
		//		FNTrace		true
		//		FNTraceIN	true
		//		FNTraceOUT	true


		/// <summary>
		/// set to false to close the infos
		/// </summary>
		private bool _bEnableInfo = true;
		public bool bEnableInfo
		{
			get {return _bEnableInfo;}
			set { _bEnableInfo = value; }
		} // bEnableInfo

		/// <summary>
		/// only if condition is true and Logging is allowed a Info message will be stored if Info messages are enabled
		/// </summary>
		public bool WriteInfoIf(bool p_condition,string p_Message)
		{
			// Returns true when nothing is written, so callers cannot tell a skipped message from
			// a stored one; the per-type switch is checked later in IsEnabled.
			if (! (p_condition && _bEnableLog)) return true;
			return Write(0, eLoggerMsgType.Info, p_Message);
		} // WriteInfoIf

		/// <summary>
		/// only if condition is true and Logging is allowed a Info message will be stored if Info messages are enabled
		/// </summary>
		public bool WriteInfoIf(bool p_condition, int p_MsgID, string p_Message)
		{
			if (! (p_condition && _bEnableLog)) return true;
			return Write(p_MsgID, eLoggerMsgType.Info, p_Message);
		} // WriteInfoIf



		/// <summary>
		/// Only if Logging is allowed a Info message will be stored
		/// </summary>
		public bool WriteInfo(string p_Message)
		{
			if (! _bEnableLog) return true;
			return Write(0, eLoggerMsgType.Info, p_Message);
		} // WriteInfo

		/// <summary>
		/// Only if Logging is allowed a Info message will be stored if Info messages are enabled
		/// </summary>
		public bool WriteInfo(int p_MsgID, string p_Message)
		{
			if (! _bEnableLog) return true;
			return Write(p_MsgID, eLoggerMsgType.Info, p_Message);
		} // WriteInfo





		/// <summary>
		/// set to false to close the warnings
		/// </summary>
		private bool _bEnableWarning = true;
		public bool bEnableWarning
		{
			get { return _bEnableWarning;}
			set { _bEnableWarning = value; }
		} // bEnableWarning

		/// <summary>
		/// only if condition is true and Logging is allowed a Warning message will be stored if Warning messages are enabled
		/// </summary>

		public bool WriteWarningIf(bool p_condition, string p_Message)
		{
			if (! (p_condition && _bEnableLog)) return true;
			return Write(0, eLoggerMsgType.Warning, p_Message);
		} // WriteWarningIf

		/// <summary>
		/// only if condition is true and Logging is allowed a Warning message will be stored if Warning messages are enabled
		/// </summary>

		public bool WriteWarningIf(bool p_condition, int p_MsgID, string p_Message)
		{
			if (! (p_condition && _bEnableLog)) return true;
			return Write(p_MsgID, eLoggerMsgType.Warning, p_Message);
		} // WriteWarningIf

		/// <summary>
		/// Only if Logging is allowed a Warning message will be stored if Warning messages are enabled
		/// </summary>
		public bool WriteWarning(string p_Message)
		{
			if (! _bEnableLog) return true;
			return Write(0, eLoggerMsgType.Warning, p_Message);
		} // WriteWarning

		/// <summary>
		/// Only if Logging is allowed a Warning message will be stored if Warning messages are enabled
		/// </summary>
		public bool WriteWarning(int p_MsgID, string p_Message)
		{
			if (! _bEnableLog) return true;
			return Write(p_MsgID, eLoggerMsgType.Warning, p_Message);
		} // WriteWarning





		/// <summary>
		/// set to false to close the Errors
		/// </summary>
		private bool _bEnableError = true;
		public bool bEnableError
		{
			get { return _bEnableError;}
			set { _bEnableError = value; }
		} // bEnableError

		/// <summary>
		/// only if condition is true and Logging is allowed a Error message will be stored if Error messages are enabled
		/// </summary>
		public bool WriteErrorIf(bool p_condition, string p_Message)
		{
			if (! (p_condition && _bEnableLog)) return true;
			return Write(0, eLoggerMsgType.Error, p_Message);
		} // WriteErrorIf

		/// <summary>
		/// only if condition is true and Logging is allowed a Error message will be stored if Error messages are enabled
		/// </summary>
		public bool WriteErrorIf(bool p_condition, int p_MsgID, string p_Message)
		{
			if (! (p_condition && _bEnableLog)) return true;
			return Write(p_MsgID, eLoggerMsgType.Error, p_Message);
		} // WriteErrorIf



		/// <summary>
		/// Only if Logging is allowed a Error message will be stored
		/// </summary>
		public bool WriteError(string p_Message)
		{
			if (! _bEnableLog) return true;
			return Write(0, eLoggerMsgType.Error, p_Message);
		} // WriteError

		/// <summary>
		/// Only if Logging is allowed a Error message will be stored if Error messages are enabled
		/// </summary>
		public bool WriteError(int p_MsgID, string p_Message)
		{
			if (! _bEnableLog) return true;
			return Write(p_MsgID, eLoggerMsgType.Error, p_Message);
		} // WriteError





		/// <summary>
		/// set to false to close the Exceptions
		/// </summary>
		private bool _bEnableException = true;
		public bool bEnableException
		{
			get { return _bEnableException;}
			set { _bEnableException = value; }
		} // bEnableException

		/// <summary>
		/// only if condition is true and Logging is allowed a Exception message will be stored if Exception messages are enabled
		/// </summary>
		public bool WriteExceptionIf(bool p_condition, string p_Message)
		{
			// Here the exception switch is checked early as well, which IsEnabled would also do.
			if (! (p_condition && _bEnableLog && _bEnableException)) return true;
			return Write(0, eLoggerMsgType.Exception, p_Message);
		} // WriteExceptionIf

		/// <summary>
		/// only if condition is true and Logging is allowed a Exception message will be stored if Exception messages are enabled
		/// </summary>
		public bool WriteExceptionIf(bool p_condition, int p_MsgID, string p_Message)
		{
			if (! (p_condition && _bEnableLog && _bEnableException)) return true;
			return Write(p_MsgID, eLoggerMsgType.Exception, p_Message);
		} // WriteExceptionIf



		/// <summary>
		/// Only if Logging is allowed a Exception message will be stored
		/// </summary>
		public bool WriteException(string p_Message)
		{
			if (! (_bEnableLog && _bEnableException) ) return true;
			return Write(0, eLoggerMsgType.Exception, p_Message);
		} // WriteException

		/// <summary>
		/// Only if Logging is allowed a Exception message will be stored if Exception messages are enabled
		/// </summary>
		public bool WriteException(int p_MsgID, string p_Message)
		{
			if (! (_bEnableLog && _bEnableException) ) return true;
			return Write(p_MsgID, eLoggerMsgType.Exception, p_Message);
		} // WriteException





		//--------------
		// Info
		//--------------
		public void InfoIf(bool p_condition)
		{
			if (! p_condition) return;
			InfoInt(0, null);
		} // InfoIf
		public void InfoIf(bool p_condition, string p_Message)
		{
			if (! p_condition) return;
			InfoInt(0, p_Message);
		} // InfoIf
		public void InfoIf(bool p_condition, int p_MsgID)
		{
			if (! p_condition) return;
			InfoInt(p_MsgID, null);
		} // InfoIf
		public void InfoIf(bool p_condition, int p_MsgID, string p_Message)
		{
			if (! p_condition) return;
			InfoInt(p_MsgID, p_Message);
		} // InfoIf



		public void Info()
		{
			InfoInt(0, null);
		} // Info
		public void Info(string p_Message)
		{
			InfoInt(0, p_Message);
		} // Info
		public void Info(int p_MsgID)
		{
			InfoInt(p_MsgID, null);
		} // Info
		public void Info(int p_MsgID, string p_Message)
		{
			InfoInt(p_MsgID, p_Message);
		} // Info

		/// <summary>
		/// Frame 2 skips InfoInt and the public Info overload, so the reported caller is the code
		/// that called Info; an added wrapper layer would shift this.
		/// </summary>
		void InfoInt(int p_MsgID, string p_Message)
		{
			StackFrame sf = new StackFrame(2, true);
			string Msg = null;
			if (bAutoCallPath)
			{
				// _DisableNL is consumed and reset by GetMemberInfo, so it must be set just before
				// that call. Text files never get a line break after the call path, and HTML gets
				// one only when a message follows.
				_DisableNL = (p_Message == null || LoggerMsgStore == eLoggerMsgStore.file); // no message or no html, after GetMemberInfo LF can be omitted
				if (_bFullLog)
				{
					Msg = GetFullMemberInfoWithLineNumberNL(sf);
				}
				else
				{
					Msg = GetMemberInfoNL(sf);
				} // if full
				Write(p_MsgID, eLoggerMsgType.Info, Msg + HTML.IFNOTNULL(p_Message, ": [" + p_Message + "]"));
			}
			else
			{
				// With no message HTML.IFNOTNULL gives the fallback, so only the brackets are
				// written around the text when one exists.
				Write(p_MsgID, eLoggerMsgType.Info, HTML.IFNOTNULL(p_Message, "[" + p_Message + "]")); 
			} // if bAutoCallPath
		} // InfoInt



		//--------------
		// FNTrace
		//--------------
		[Conditional("DEBUG")]
		public void FNTraceIf(bool p_condition)
		{
			if (! p_condition) return;
			FNTraceInt(0, null);
		} // FNTraceIf
		[Conditional("DEBUG")]
		public void FNTraceIf(bool p_condition, string p_Message)
		{
			if (! p_condition) return;
			FNTraceInt(0, p_Message);
		} // FNTraceIf
		[Conditional("DEBUG")]
		public void FNTraceIf(bool p_condition, int p_MsgID)
		{
			if (! p_condition) return;
			FNTraceInt(p_MsgID, null);
		} // FNTraceIf
		[Conditional("DEBUG")]
		public void FNTraceIf(bool p_condition, int p_MsgID, string p_Message)
		{
			if (! p_condition) return;
			FNTraceInt(p_MsgID, p_Message);
		} // FNTraceIf



		[Conditional("DEBUG")]
		public void FNTrace()
		{
			FNTraceInt(0, null);
		} // FNTrace
		[Conditional("DEBUG")]
		public void FNTrace(string p_Message)
		{
			FNTraceInt(0, p_Message);
		} // FNTrace
		[Conditional("DEBUG")]
		public void FNTrace(int p_MsgID)
		{
			FNTraceInt(p_MsgID, null);
		} // FNTrace
		[Conditional("DEBUG")]
		public void FNTrace(int p_MsgID, string p_Message)
		{
			FNTraceInt(p_MsgID, p_Message);
		} // FNTrace



		/// <summary>
		/// Public, but with a frame depth of 2 it reports the right caller only when called through
		/// FNTrace or FNTraceIf; a direct call reports one frame too high.
		/// </summary>
		[Conditional("DEBUG")]
		public void FNTraceInt(int p_MsgID, string p_Message)
		{
			StackFrame sf = new StackFrame(2, true);
			string Msg = null;
			// Unlike Info, trace entries always carry the call path, whatever bAutoCallPath says.
			_DisableNL = (p_Message == null || LoggerMsgStore == eLoggerMsgStore.file); // no message or no html, after GetMemberInfo LF can be omitted
			if (_bFullLog)
			{
				Msg = GetFullMemberInfoWithLineNumberNL(sf);
			}
			else
			{
				Msg = GetMemberInfoWithLineNumberNL(sf);
			} // if full
			Write(p_MsgID, eLoggerMsgType.FNTrace, Msg + HTML.IFNOTNULL(p_Message, ": [" + p_Message + "]"));
		} // FNTraceInt


		/// <summary>
		/// set to false to close the trace messages
		/// </summary>
		public bool bEnableFNTrace
		{
			get { return (_bEnableFNTraceIN || _bEnableFNTraceOUT); }
			set
			{
				_bEnableFNTrace = value;
				_bEnableFNTraceIN = value;
				_bEnableFNTraceOUT = value;
			}
		} // bEnableFNTrace (IN and OUT)

		public bool WriteFNTrace(string p_Message)
		{
			if (! _bEnableLog) return true;
			return Write(0, eLoggerMsgType.FNTrace, p_Message);
		} // WriteFNTrace

		public bool WriteFNTrace(int p_MsgID, string p_Message)
		{
			if (! _bEnableLog) return true;
			return Write(p_MsgID, eLoggerMsgType.FNTrace, p_Message);
		} // WriteFNTrace

		/// <summary>
		/// set to false to close the trace messages at function enter
		/// </summary>
		 public bool bEnableFNTraceIN
		{
			get { return _bEnableFNTraceIN; }
			set
			{
				_bEnableFNTraceIN = value;
				_bEnableFNTrace = (_bEnableFNTraceIN || _bEnableFNTraceOUT);
			} // set
		} // bEnableFNTraceIN

		public bool WriteFNTraceIN(string p_Message)
		{
			if (! _bEnableLog) return true;
			return Write(0, eLoggerMsgType.FNTraceIN, p_Message);
		} // WriteFNTraceIN

		public bool WriteFNTraceIN(int p_MsgID, string p_Message)
		{
			if (! _bEnableLog) return true;
			return Write(p_MsgID, eLoggerMsgType.FNTraceIN, p_Message);
		} // WriteFNTraceIN

		/// <summary>
		/// set to false to close the trace messages at function leave
		/// </summary>
		public bool bEnableFNTraceOUT
		{
			get { return _bEnableFNTraceOUT; }
			set
			{
				_bEnableFNTraceOUT = value;
				_bEnableFNTrace = (_bEnableFNTraceIN || _bEnableFNTraceOUT);
			} // set
		} // bEnableFNTraceOUT

		public bool WriteFNTraceOUT(string p_Message)
		{
			if (! _bEnableLog) return true;
			return Write(0, eLoggerMsgType.FNTraceOUT, p_Message);
		} // WriteFNTraceOUT

		public bool WriteFNTraceOUT(int p_MsgID, string p_Message)
		{
			if (! _bEnableLog) return true;
			return Write(p_MsgID, eLoggerMsgType.FNTraceOUT, p_Message);
		} // WriteFNTraceOUT



		//--------------
		// Enter
		//--------------
		[Conditional("DEBUG")]
		public void EnterIf(bool p_condition)
		{
			if (! p_condition) return;
			EnterInt(0, null);
		} // EnterIf
		[Conditional("DEBUG")]
		public void EnterIf(bool p_condition, string p_Message)
		{
			if (! p_condition) return;
			EnterInt(0, p_Message);
		} // EnterIf
		[Conditional("DEBUG")]
		public void EnterIf(bool p_condition, int p_MsgID)
		{
			if (! p_condition) return;
			EnterInt(p_MsgID, null);
		} // EnterIf
		[Conditional("DEBUG")]
		public void EnterIf(bool p_condition, int p_MsgID, string p_Message)
		{
			if (! p_condition) return;
			EnterInt(p_MsgID, p_Message);
		} // EnterIf



		[Conditional("DEBUG")]
		public void Enter()
		{
			EnterInt(0, null);
		} // Enter
		[Conditional("DEBUG")]
		public void Enter(string p_Message)
		{
			EnterInt(0, p_Message);
		} // Enter
		[Conditional("DEBUG")]
		public void Enter(int p_MsgID)
		{
			EnterInt(p_MsgID, null);
		} // Enter
		[Conditional("DEBUG")]
		public void Enter(int p_MsgID, string p_Message)
		{
			EnterInt(p_MsgID, p_Message);
		} // Enter


		/// <summary>
		/// Logged as FNTraceIN, shown as "==&gt;" in text and HTML; pair it with Leave for the exit
		/// line.
		/// </summary>
		[Conditional("DEBUG")]
		public void EnterInt(int p_MsgID, string p_Message)
		{
			StackFrame sf = new StackFrame(2, true);
			string Msg = null;
			_DisableNL = (p_Message == null || LoggerMsgStore == eLoggerMsgStore.file); // no message or no html, after GetMemberInfo LF can be omitted
			if (_bFullLog)
			{
				Msg = GetFullMemberInfoWithLineNumberNL(sf);
			}
			else
			{
				Msg = GetMemberInfoWithLineNumberNL(sf);
			} // if full
			Write(p_MsgID, eLoggerMsgType.FNTraceIN, Msg + HTML.IFNOTNULL(p_Message, ": [" + p_Message + "]"));
		} // EnterInt



		//--------------
		// Leave
		//--------------
		[Conditional("DEBUG")]
		public void LeaveIf(bool p_condition)
		{
			if (! p_condition) return;
			LeaveInt(0, null);
		} // LeaveIf
		[Conditional("DEBUG")]
		public void LeaveIf(bool p_condition, string p_Message)
		{
			if (! p_condition) return;
			LeaveInt(0, p_Message);
		} // LeaveIf
		[Conditional("DEBUG")]
		public void LeaveIf(bool p_condition, int p_MsgID)
		{
			if (! p_condition) return;
			LeaveInt(p_MsgID, null);
		} // LeaveIf
		[Conditional("DEBUG")]
		public void LeaveIf(bool p_condition, int p_MsgID, string p_Message)
		{
			if (! p_condition) return;
			LeaveInt(p_MsgID, p_Message);
		} // LeaveIf



		[Conditional("DEBUG")]
		public void Leave()
		{
			LeaveInt(0, null);
		} // Leave
		[Conditional("DEBUG")]
		public void Leave(string p_Message)
		{
			LeaveInt(0, p_Message);
		} // Leave
		[Conditional("DEBUG")]
		public void Leave(int p_MsgID)
		{
			LeaveInt(p_MsgID, null);
		} // Leave
		[Conditional("DEBUG")]
		public void Leave(int p_MsgID, string p_Message)
		{
			LeaveInt(p_MsgID, p_Message);
		} // Leave

	
		/// <summary>
		/// Logged as FNTraceOUT, shown as "&lt;==".
		/// </summary>
		[Conditional("DEBUG")]
		public void LeaveInt(int p_MsgID, string p_Message)
		{
			StackFrame sf = new StackFrame(2, true);
			string Msg = null;
			_DisableNL = (p_Message == null || LoggerMsgStore == eLoggerMsgStore.file); // no message or no html, after GetMemberInfo LF can be omitted
			if (_bFullLog)
			{
				Msg = GetFullMemberInfoWithLineNumberNL(sf);
			}
			else
			{
				Msg = GetMemberInfoWithLineNumberNL(sf);
			} // if full
			Write(p_MsgID, eLoggerMsgType.FNTraceOUT, Msg + HTML.IFNOTNULL(p_Message, ": [" + p_Message + "]"));
		} // LeaveInt
		

		//--------------
		// Trace
		//--------------
		[Conditional("DEBUG"), Conditional("TRACE")]
		public void TraceIf(bool p_condition)
		{
			if (! p_condition) return;
			TraceInt(0, null);
		} // TraceIf
		[Conditional("DEBUG"), Conditional("TRACE")]
		public void TraceIf(bool p_condition, string p_Message)
		{
			if (! p_condition) return;
			TraceInt(0, p_Message);
		} // TraceIf
		[Conditional("DEBUG"), Conditional("TRACE")]
		public void TraceIf(bool p_condition, int p_MsgID)
		{
			if (! p_condition) return;
			TraceInt(p_MsgID, null);
		} // TraceIf
		[Conditional("DEBUG"), Conditional("TRACE")]
		public void TraceIf(bool p_condition, int p_MsgID, string p_Message)
		{
			if (! p_condition) return;
			TraceInt(p_MsgID, p_Message);
		} // TraceIf



		[Conditional("DEBUG"), Conditional("TRACE")]
		public void Trace()
		{
			TraceInt(0, null);
		} // Trace
		[Conditional("DEBUG"), Conditional("TRACE")]
		public void Trace(string p_Message)
		{
			TraceInt(0, p_Message);
		} // Trace
		[Conditional("DEBUG"), Conditional("TRACE")]
		public void Trace(int p_MsgID)
		{
			TraceInt(p_MsgID, null);
		} // Trace
		[Conditional("DEBUG"), Conditional("TRACE")]
		public void Trace(int p_MsgID, string p_Message)
		{
			TraceInt(p_MsgID, p_Message);
		} // Trace

		[Conditional("DEBUG"), Conditional("TRACE")]
		public void TraceInt(int p_MsgID, string p_Message)
		{
			StackFrame sf = new StackFrame(2, true);
			string Msg = null;
			if (bAutoCallPath)
			{
				_DisableNL = (p_Message == null || LoggerMsgStore == eLoggerMsgStore.file); // no message or no html, after GetMemberInfo LF can be omitted
				if (_bFullLog)
				{
					Msg = GetFullMemberInfoWithLineNumberNL(sf);
				}
				else
				{
					Msg = GetMemberInfoNL(sf);
				} // if full
				Write(p_MsgID, eLoggerMsgType.Trace, Msg + HTML.IFNOTNULL(p_Message, ": [" + p_Message + "]"));
			}
			else
			{
				Write(p_MsgID, eLoggerMsgType.Trace, HTML.IFNOTNULL(p_Message, "[" + p_Message + "]"));
			} // bAutoPath
		} // TraceInt



		//----------------
		// Debug
		//----------------
		[Conditional("DEBUG")]
		public void DebugIf(bool p_condition)
		{
			if (! p_condition) return;
			DebugInt(0, null);
		} // DebugIf
		[Conditional("DEBUG")]
		public void DebugIf(bool p_condition, string p_Message)
		{
			if (! p_condition) return;
			DebugInt(0, p_Message);
		} // DebugIf
		[Conditional("DEBUG")]
		public void DebugIf(bool p_condition, int p_MsgID)
		{
			if (! p_condition) return;
			DebugInt(p_MsgID, null);
		} // DebugIf
		[Conditional("DEBUG")]
		public void DebugIf(bool p_condition, int p_MsgID, string p_Message)
		{
			if (! p_condition) return;
			DebugInt(p_MsgID, p_Message);
		} // DebugIf



		[Conditional("DEBUG")]
		public void Debug()
		{
			DebugInt(0, null);
		} // Debug
		[Conditional("DEBUG")]
		public void Debug(string p_Message)
		{
			DebugInt(0, p_Message);
		} // Debug
		[Conditional("DEBUG")]
		public void Debug(int p_MsgID)
		{
			DebugInt(p_MsgID, null);
		} // Debug
		[Conditional("DEBUG")]
		public void Debug(int p_MsgID, string p_Message)
		{			DebugInt(p_MsgID, p_Message);
		} // Debug

		[Conditional("DEBUG")]
		void DebugInt(int p_MsgID, string p_Message)
		{
			StackFrame sf = new StackFrame(2, true);
			string Msg = null;
			if (bAutoCallPath)
			{
				_DisableNL = (p_Message == null || LoggerMsgStore == eLoggerMsgStore.file); // no message or no html, after GetMemberInfo LF can be omitted
				if (_bFullLog)
				{
					Msg = GetFullMemberInfoWithLineNumberNL(sf);
				}
				else
				{
					Msg = GetMemberInfoNL(sf);
				} // if full
				Write(p_MsgID, eLoggerMsgType.Debug, Msg + HTML.IFNOTNULL(p_Message, ": [" + p_Message + "]"));
			}
			else
			{
				Write(p_MsgID, eLoggerMsgType.Debug, HTML.IFNOTNULL(p_Message, "[" + p_Message + "]")); 
			} // bAutoPath
		} // DebugInt



		//--------------
		// Error
		//--------------
		[Conditional("DEBUG"), Conditional("TRACE")]
		public void ErrorIf(bool p_condition)
		{
			if (! p_condition) return;
			ErrorInt(0, null);
		} // ErrorIf
		[Conditional("DEBUG"), Conditional("TRACE")]
		public void ErrorIf(bool p_condition, string p_Message)
		{
			if (! p_condition) return;
			ErrorInt(0, p_Message);
		} // ErrorIf
		[Conditional("DEBUG"), Conditional("TRACE")]
		public void ErrorIf(bool p_condition, int p_MsgID)
		{
			if (! p_condition) return;
			ErrorInt(p_MsgID, null);
		} // ErrorIf
		[Conditional("DEBUG"), Conditional("TRACE")]
		public void ErrorIf(bool p_condition, int p_MsgID, string p_Message)
		{
			if (! p_condition) return;
			ErrorInt(p_MsgID, p_Message);
		} // ErrorIf



		[Conditional("DEBUG"), Conditional("TRACE")]
		public void Error()
		{
			ErrorInt(0, null);
		} // Error
		[Conditional("DEBUG"), Conditional("TRACE")]
		public void Error(string p_Message)
		{
			ErrorInt(0, p_Message);
		} // Error
		[Conditional("DEBUG"), Conditional("TRACE")]
		public void Error(int p_MsgID)
		{
			ErrorInt(p_MsgID, null);
		} // Error
		[Conditional("DEBUG"), Conditional("TRACE")]
		public void Error(int p_MsgID, string p_Message)
		{
			ErrorInt(p_MsgID, p_Message);
		} // Error

		[Conditional("DEBUG"), Conditional("TRACE")]
		void ErrorInt(int p_MsgID, string p_Message)
		{
			StackFrame sf = new StackFrame(2, true);
			string Msg = null;

			// The store is not taken into account here, so text files get a line break after the
			// call path when a message follows, and the message begins on a new indented line.
			_DisableNL = (p_Message == null); // no message, after GetMemberInfo LF can be omitted
			if (_bFullLog)
			{
				Msg = GetFullMemberInfoWithLineNumberNL(sf);
			}
			else
			{
				Msg = GetMemberInfoWithLineNumberNL(sf);
			} // if full
			Write(p_MsgID, eLoggerMsgType.Error, Msg + HTML.IFNOTNULL(p_Message, "[" + p_Message + "]"));
		} // ErrorInt



		//--------------
		// Exception
		//--------------
		[Conditional("DEBUG"), Conditional("TRACE")]
		public void ExceptionIf(bool p_condition)
		{
			if (! p_condition) return;
			ExceptionInt(0, null);
		} // ExceptionIf
		[Conditional("DEBUG"), Conditional("TRACE")]
		public void ExceptionIf(bool p_condition, string p_Message)
		{
			if (! p_condition) return;
			ExceptionInt(0, p_Message);
		} // ExceptionIf
		[Conditional("DEBUG"), Conditional("TRACE")]
		public void ExceptionIf(bool p_condition, int p_MsgID)
		{
			if (! p_condition) return;
			ExceptionInt(p_MsgID, null);
		} // ExceptionIf
		[Conditional("DEBUG"), Conditional("TRACE")]
		public void ExceptionIf(bool p_condition, int p_MsgID, string p_Message)
		{
			if (! p_condition) return;
			ExceptionInt(p_MsgID, p_Message);
		} // ExceptionIf



		[Conditional("DEBUG"), Conditional("TRACE")]
		public void Exception()
		{
			ExceptionInt(0, null);
		} // Exception
		[Conditional("DEBUG"), Conditional("TRACE")]
		public void Exception(string p_Message)
		{
			ExceptionInt(0, p_Message);
		} // Exception
		[Conditional("DEBUG"), Conditional("TRACE")]
		public void Exception(int p_MsgID)
		{
			ExceptionInt(p_MsgID, null);
		} // Exception
		[Conditional("DEBUG"), Conditional("TRACE")]
		public void Exception(int p_MsgID, string p_Message)
		{
			ExceptionInt(p_MsgID, p_Message);
		} // Exception

		[Conditional("DEBUG"), Conditional("TRACE")]
		void ExceptionInt(int p_MsgID, string p_Message)
		{
			// Frame 2 is the caller of the public Exception overload.
			StackFrame sf = new StackFrame(2, true);
			string Msg = null;
			_DisableNL = (p_Message == null); // no message, after GetMemberInfo LF can be omitted
			if (_bFullLog)
			{
				Msg = GetFullMemberInfoWithLineNumberNL(sf);
			}
			else
			{
				Msg = GetMemberInfoWithLineNumberNL(sf);
			} // if full
			Write(p_MsgID, eLoggerMsgType.Exception, Msg + HTML.IFNOTNULL(p_Message, "[" + p_Message + "]"));
		} // ExceptionInt
		


		//--------------------------------
		// Get Member info by StackFrame
		//--------------------------------
		private string GetMemberInfo(StackFrame p_sf)
		{
			return GetMemberInfo(p_sf, false, false, false);
		} // GetMemberInfo

		private string GetMemberInfoNL(StackFrame p_sf)
		{
			return GetMemberInfo(p_sf, false, false, true);
		} // GetMemberInfoNL

		private string GetMemberInfoWithLineNumber(StackFrame p_sf)
		{
			return GetMemberInfo(p_sf, false, true, false);
		} // GetMemberInfoWithLineNumber

		private string GetMemberInfoWithLineNumberNL(StackFrame p_sf)
		{
			return GetMemberInfo(p_sf, false, true, true);
		} // GetMemberInfoWithLineNumberNL

		private string GetFullMemberInfo(StackFrame p_sf)
		{
			return GetMemberInfo(p_sf, true, false, false);
		} // GetFullMemberInfo

		private string GetFullMemberInfoNL(StackFrame p_sf)
		{
			return GetMemberInfo(p_sf, true, false, true);
		} // GetFullMemberInfoNL

		private string GetFullMemberInfoWithLineNumber(StackFrame p_sf)
		{
			return GetMemberInfo(p_sf, true, true, false);
		} // GetFullMemberInfoWithLineNumber

		private string GetFullMemberInfoWithLineNumberNL(StackFrame p_sf)
		{
			return GetMemberInfo(p_sf, true, true, true);
		} // GetFullMemberInfoWithLineNumberNL

		/// <summary>
		/// p_full gives the method signature and full source path; otherwise "'File.Method'".
		/// Example: "'Logger.OpenLog':line 131". The line number is added only when PDB data gives
		/// a positive value.
		/// </summary>
		private string GetMemberInfo(StackFrame p_sf, bool p_full, bool p_LineNumber, bool p_NewLine)
		{
			string fileName = p_sf.GetFileName();
			string pureFileName = Path.GetFileName(fileName);


			StringBuilder Msg = new StringBuilder(512);
			if (p_full)
			{
				string methodName = p_sf.GetMethod().ToString();
				Msg.Append("at " + methodName + HTML.IFNOTNULL(fileName, " in " + fileName));
			}
			else
			{
				// Removes the ".cs" extension just in case.
				string Module_FN = Path.GetFileNameWithoutExtension(fileName); // minden esetre feldöntöm a ".cs"-t
				string methodName = p_sf.GetMethod().Name;
				Msg.Append("'" + HTML.IFNOTNULL(Module_FN, Module_FN + ".") + methodName + "'");
			} // if full

			int LN;
			if (p_LineNumber)
			{
				LN =p_sf.GetFileLineNumber();
				if (LN > 0) Msg.Append(":line " + LN);
			} // line number

			// The break and indent are applied only when the caller did not suppress them; both
			// flags are reset so they affect this single message only.
			if (! _DisableNL)
			{
				if (p_NewLine)
				{
					Msg.Append(Environment.NewLine);
					// _Indent is never set to true in this class, so the indent is added only if
					// something else sets it.
					if (_Indent) Msg.Append( IndentString.Substring(0, LineIndent));
				} // new line
			}
			_DisableNL = false;
			_Indent = false;

			return Msg.ToString();
		} // GetMemberInfo




		
		//=======================================
		// Write message into the log
		//=======================================
		bool _bEnableFNTrace	= true;
		bool _bEnableFNTraceIN	= true;
		bool _bEnableFNTraceOUT	= true;

		/// <summary>
		/// does not write the LF at the end of the message, the next message is in the same line
		/// </summary>
		bool _DisableNL = false;
		//==========================================




		/// <summary>
		/// Returns with the actual time in string format, corresponding with the logging convension
		/// </summary>
		/// <returns></returns>
        public string LogTimeToString(DateTime p_DT)
		{
			return p_DT.Year			+ "/"
				+ p_DT.Month.ToString("0#") + "/"
				+ p_DT.Day.ToString("0#")+ ", "
				+ p_DT.Hour.ToString("0#") + ":"
				+ p_DT.Minute.ToString("0#") + ":"
				+ p_DT.Second.ToString("0#") + "."
				+ p_DT.Millisecond.ToString("00#");
		} // LogTimeToString()


		/// <summary>
		/// Types without their own switch, such as none, Trace, Debug and the separators, are
		/// always enabled while logging is on.
		/// </summary>
		public bool IsEnabled(eLoggerMsgType p_MsgType)
		// check whether the eLoggerMsgType p_MsgType logging enebled.
		{
			bool bEnabled = true;

			if (! _bEnableLog) return false;

			switch (p_MsgType)
			{
				case eLoggerMsgType.Information:
				case eLoggerMsgType.Info:       bEnabled = _bEnableInfo;break;
				case eLoggerMsgType.Warning:    bEnabled = _bEnableWarning;break;
				case eLoggerMsgType.Error:      bEnabled = _bEnableError;break;
				// Kivétel is an alias of Exception and shares its switch, as Information does with
				// Info.
				case eLoggerMsgType.Kivétel:
				case eLoggerMsgType.Exception:  bEnabled = _bEnableException;break;
				case eLoggerMsgType.FNTrace:    bEnabled = _bEnableFNTrace;break;
				case eLoggerMsgType.FNTraceIN:  bEnabled = _bEnableFNTraceIN;break;
				case eLoggerMsgType.FNTraceOUT: bEnabled = _bEnableFNTraceOUT;break;
			} // switch
			return bEnabled;
		} // IsEnabled
		//


		//=========================
		// Write a log message
		//=========================
		public bool Write(string p_Message)
		{
			if (! _bEnableLog) return true;
			return Write(0, eLoggerMsgType.none, p_Message);
		} // OnlyMessage

		public bool Write(int p_MsgID, string p_Message)
		{
			if (! _bEnableLog) return true;
			return Write(p_MsgID, eLoggerMsgType.none, p_Message);
		} // OnlyMessage

		public bool Write(int p_MsgID, eLoggerMsgType p_MsgType, string p_Message)
		{
			// Checked again in the five-argument Write because that overload is public and can be
			// called directly.
			if (! IsEnabled(p_MsgType)) return true;
			return Write(-1, -1, p_MsgID, p_MsgType, p_Message);
		} // Write



		//=============================
		// Write log message to store
		//=============================
		public bool Write(int p_LogID, int p_PID, int p_MsgID, eLoggerMsgType p_MsgType, string p_Message)
		{
			bool bsuccessed = false;

			if (! IsEnabled(p_MsgType)) return true;

			switch (LoggerMsgStore)
			{
				case eLoggerMsgStore.file : return WriteToFile(p_MsgID, p_MsgType, p_Message);
				case eLoggerMsgStore.HTML : return WriteToHTML(p_MsgID, p_MsgType, p_Message);
				case eLoggerMsgStore.DB : return WriteToDB(p_LogID, p_PID, p_MsgID, p_MsgType, p_Message);
			} // switch

            return bsuccessed;
		} // Write







		//==============================================
		// Write message into the file (in text format)
		//==============================================
		private bool WriteToFile(int p_MsgID, eLoggerMsgType p_MsgType, string p_Message)
		{
			bool bsuccessed = true;
			StreamWriter sw;

			// Each message opens, appends and closes the file, so the log can be read while the
			// program runs, at the cost of one open per line.
			lock(typeof(Logger))
			{
				// A null message throws here, before the file is opened. Continuation lines are
				// indented under the message column.
				p_Message = p_Message.Replace("\r\n", "\r\n" + IndentString.Substring(0, LineIndent));
				// Opened before the try, so a failure to open throws to the caller instead of
				// returning false.
				sw = File.AppendText(LogFileName);
				try
				{

					switch (p_MsgType)
					{
						case eLoggerMsgType.StartSeparator :
							sw.Write(Environment.NewLine);
							sw.Write(">>>> ");
							sw.Write(LogTimeToString(System.DateTime.Now) + " >>>>>>>>");
							sw.Write(p_Message);
							sw.Write(Environment.NewLine);
							break;
						case eLoggerMsgType.StopSeparator :
							sw.Write("<<<< ");
							sw.Write(LogTimeToString(System.DateTime.Now) + " <<<<<<<<");
							sw.Write(p_Message);
							sw.Write(Environment.NewLine);
							break;
						default:
							string mess = "-------- ";
							// Example: MsgID 42 gives "0000042, "; an ID of zero or less gives
							// "-------- " so the columns stay aligned.
							if (p_MsgID > 0) sw.Write(p_MsgID.ToString("000000#") + ", "); else sw.Write(mess);

							sw.Write(LogTimeToString(System.DateTime.Now) + " - ");

							const string SI = "==>\t";
							const string SO = "\t<==";
							string MsgType = "";
							if (p_MsgType == eLoggerMsgType.none)
							{
								sw.Write(p_Message);
							}
							else
							{
								switch (p_MsgType)
								{
									case eLoggerMsgType.FNTraceIN : MsgType = SI;break;
									case eLoggerMsgType.FNTraceOUT : MsgType = SO;break;
									// Every other type is written by its enum name, for example
									// "Warning".
									default : MsgType = Enum.GetName(p_MsgType.GetType(), p_MsgType);break;
								} // switch
								sw.Write("\t" + MsgType + "\t[" + p_Message + "]");
							} // none type
							sw.Write(Environment.NewLine);
							break;
					} // switch
				}
				catch
				{
					bsuccessed = false;
				}
				finally
				{
					sw.Close();
				}
			} // lock

			return bsuccessed;
		} // WriteToFile





		//===========================
		// Write message into the DB
		//===========================
		private bool WriteToDB(int p_LogID, int p_PID, int p_MsgID, eLoggerMsgType p_MsgType, string p_Message)
		{
			bool bsuccessed;

			string ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;User Id=;Password=;Data Source=";
			OleDbConnection oleDbConnection = new OleDbConnection(ConnectionString + LogFileName + ";");

			OleDbCommand oleDbCommand = new OleDbCommand();
			
			try
			{
				DateTime date = System.DateTime.Now;

				oleDbConnection.Open();
				oleDbCommand.Connection = oleDbConnection;

				// The message is passed as a parameter; these replacements only change the stored
				// text, so readers must reverse "^¤" to get apostrophes back.
				string m = p_Message.Replace("\"", "\\\"");
				m = m.Replace("'", "^¤");

				oleDbCommand.CommandText =     "INSERT INTO LogTable (LogID, PID, MsgID, [Date], MsgType, Message) "
											   + "VALUES (?, ?, ?, ?, ?, ?)";
				// Values are sent as strings; Jet converts them to the column types of LogTable.
				oleDbCommand.Parameters.AddWithValue("@LogID", p_LogID.ToString());
				oleDbCommand.Parameters.AddWithValue("@PID", p_PID.ToString());
				oleDbCommand.Parameters.AddWithValue("@MsgID", p_MsgID.ToString());
				oleDbCommand.Parameters.AddWithValue("@Date", date.ToString());
				oleDbCommand.Parameters.AddWithValue("@MsgType", p_MsgType.ToString());
				oleDbCommand.Parameters.AddWithValue("@Message", m);
				oleDbCommand.ExecuteNonQuery();
				bsuccessed = true;
			} // try
			catch
			{
				bsuccessed = false;
			}
			finally
			{
				oleDbCommand.Dispose();
				oleDbConnection.Close();
			} // try-finally
			return bsuccessed;
		} // WriteToDB()







		//==============================================
		// Write message into the HTML file (in beauty)
		//==============================================
		private void WriteHTMLSeparatorLine(StreamWriter p_sw, int p_MsgID, eLoggerMsgType p_MsgType, eLoggerMsgType p_FormatMsgType, string p_Message)
		{
			string LineHead = "";
			string Style = Enum.GetName(p_FormatMsgType.GetType(), p_FormatMsgType);
			bool bSeparator = false;

			p_sw.Write(HTML.TRStart());

			switch (p_MsgType)
			{
				case eLoggerMsgType.StartSeparator :
					bSeparator = true;
					LineHead = ">>>>>>>>"; 
					p_sw.Write(HTML.TD(LineHead, Style));
					break;
				case eLoggerMsgType.StopSeparator :
					bSeparator = true;
					LineHead = "<<<<<<<<";
					p_sw.Write(HTML.TD(LineHead, Style));
					break;
				default :
					string cellData = "--------";
					if (p_MsgID > 0) p_sw.Write(HTML.TD(p_MsgID.ToString("000000#"), Style)); else p_sw.Write(HTML.TD(cellData, Style));
					break;
			} // switch			

			p_sw.Write(HTML.TD(LogTimeToString(System.DateTime.Now), Style));
			if (bSeparator)
			{
				p_sw.Write(HTML.TD(HTML.Bold(LineHead), Style + "T")); 
				p_sw.Write(HTML.TD(HTML.Bold(p_Message), Style + "T"));
			}
			else
			{
				p_sw.Write(HTML.TD(LineHead, Style + "T")); 
				p_sw.Write(HTML.TD(p_Message, Style + "T"));
			} // if bSeparator

			p_sw.Write(HTML.TREnd());
		} // WriteHTMLSeparatorLine



		private bool WriteToHTML(int p_MsgID, eLoggerMsgType p_MsgType, string p_Message)
		{
			const string SI = "==>";
			const string SO = "<==";
			string MsgType = Enum.GetName(p_MsgType.GetType(), p_MsgType);

			bool bsuccessed;
			StreamWriter sw;

			lock(typeof(Logger))
			{
				// convert LF to <br> tag; a null message throws here, before the file is opened
				p_Message = p_Message.Replace("\r\n", "<br>");

				// On first creation the directory is made and the stylesheet reference written, so
				// that it comes before any table.
				if (File.Exists(LogFileName))
				{
					sw = File.AppendText(LogFileName);
				}
				else
				{
					string dir = Path.GetDirectoryName(LogFileName);
					// A bare file name assigned after the first one stays relative, so dir is empty
					// and the file goes to the current directory.
					if (dir != "" && ! Directory.Exists(dir)) Directory.CreateDirectory(dir);
					sw = File.AppendText(LogFileName);
					sw.Write(HTML.Style(CssFileName, true));
				} // if Exists
			
				try
				{

					switch (p_MsgType)
					{
						case eLoggerMsgType.StartSeparator :
							// blow the message in HTML format to file
							sw.Write(HTML.TableStart(1, 0));
							sw.Write(HTML.TRStart());
							sw.Write(HTML.TD("ID", eLoggerMsgType.Head.ToString()));
							sw.Write(HTML.TD("Date", eLoggerMsgType.Head.ToString()));
							sw.Write(HTML.TD("Type", eLoggerMsgType.Head.ToString()));
							sw.Write(HTML.TD("Message", eLoggerMsgType.Head.ToString()));
							sw.Write(HTML.TREnd());

							WriteHTMLSeparatorLine(sw, p_MsgID, p_MsgType, eLoggerMsgType.Separator, p_Message);
							break;
						case eLoggerMsgType.StopSeparator :
							WriteHTMLSeparatorLine(sw, p_MsgID, p_MsgType, eLoggerMsgType.Head, p_Message);
							sw.Write(HTML.TableEnd());
							sw.Write(HTML.BR());
							sw.Write(Environment.NewLine);
							break;
						default :
							sw.Write(HTML.TRStart());

							string cellData = "";
							// CSS class names come from the enum names, so renaming a member
							// breaks the stylesheet.
							if (p_MsgID > 0) sw.Write(HTML.TD(p_MsgID.ToString("000000#"), p_MsgType.ToString())); else sw.Write(HTML.TD(cellData, p_MsgType.ToString()));
							sw.Write(HTML.TD(LogTimeToString(System.DateTime.Now), p_MsgType.ToString()));

							if (p_MsgType == eLoggerMsgType.none)
							{
								sw.Write(HTML.TD("", p_MsgType.ToString()));
								sw.Write(HTML.TD(p_Message, p_MsgType.ToString() + "T"));
							}
							else
							{
								string ACell = "";
								switch (p_MsgType)
								{
									// The "A" suffix selects a separate arrow style for the enter
									// and exit cells.
									case eLoggerMsgType.FNTraceIN : MsgType = SI;ACell = "A";break;
									case eLoggerMsgType.FNTraceOUT : MsgType = SO;ACell = "A";break;
									default : MsgType = Enum.GetName(p_MsgType.GetType(), p_MsgType);break;
								} // switch
								sw.Write(HTML.TD(MsgType, p_MsgType.ToString() + ACell));
								sw.Write(HTML.TD("[" + p_Message + "]", p_MsgType.ToString() + "T"));
							} // none type


							sw.Write(HTML.TREnd());
							break;
					} // switch

					bsuccessed = true;
				} // try
				catch
				{
					bsuccessed = false;
				} // try-catch
				finally
				{
					sw.Close();
				} // try-finally
			} // lock
			return bsuccessed;
		} // WriteToHTML
	} // Logger	
} // SelteMex.Logging
