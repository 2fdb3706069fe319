using System;

namespace SelteMex.Logging
{
  /// <summary>
  /// Indicate logger state about opened or not opened
  /// </summary>
  public enum eLogState
  {
    /// <summary>
    /// none is the zero default, so a state field that was never set reads as none, not closed.
    /// </summary>
    none = 0,
    opened = 1,
    closed = 2,
  }

  /// <summary>
  /// Log message storage types
  /// </summary>
  public enum eLoggerMsgStore
  {
    /// <summary>
    /// none is the zero default, meaning no storage kind has been chosen.
    /// </summary>
    none = 0,
    file = 1,
    DB = 2,
    HTML = 3,
    EventLog = 4,
    /// <summary>
    /// Only file, HTML and DB have writers.
    /// </summary>
    XML = 5,
  }

  // respect the HTML values!!!
  /// <summary>
  /// Log message types
  /// </summary>
  public enum eLoggerMsgType
  {
    /// <summary>
    /// Head and the separator kinds format the log layout. The values from 5 upward are message
    /// kinds.
    /// </summary>
    none = 0,
    Head = 1,
    Separator = 2,
    StartSeparator = 3,
    StopSeparator = 4,
    Information = 5,
    Info = 6,
    Debug = 7,
    Trace = 8,
    Warning = 9,
    Error = 10,
    Kivétel = 11,
    Exception = 12,
    FNTrace = 13,
    FNTraceIN = 14,
    FNTraceOUT = 15,
    Message = 16,
  }
}
