/*
 * Contract with Delay returning a TimeSpan wait and a parameterless Reset.
 */
using System;

namespace ChatClient {
  public interface IBackoff {
    TimeSpan Delay();
    void Reset();
  }
}
