using System;

namespace SelteMex.Logging
{
    // respect the HTML values!!!
	public enum eLoggerMsgType
	{
        none= 0,
		Information, Info,
		Warning,
		Error,
		Exception, Kivétel,
		FNTrace, FNTraceIN, FNTraceOUT,
		Separator,
		StartSeparator, StopSeparator,
		Message,
		Head,
		Trace,
		Debug
	} // eLoggerMsgType



	public enum eLoggerMsgStore
	{
		/// <summary>
		/// Only file, HTML and DB have writers.
		/// </summary>
		file,HTML,XML,DB
	} // eLoggerMsgStore

	public enum eLogState
	{
		none, opened, closed
	}
}
