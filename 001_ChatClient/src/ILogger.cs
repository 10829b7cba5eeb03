/*
 * Severity levels ordered from Debug, zero, up to Error, plus a one-method logger taking an
 * optional exception.
 */
using System;

namespace ChatClient {
  public enum LogLevel {
    Debug,
    Info,
    Warn,
    Error
  }

  public interface ILogger {
    void Log(LogLevel level, string msg, Exception exc = null);
  }
}
