/*
 * Declares a static Test method with an empty body, plus a private nested class whose only field
 * is an int set to 1.
 */
using UnityEngine;
using UnityEngine.Assertions;

using Cysharp.Text;

namespace GARRAREX
{
    public class DebugAssertTest
    {
        private class testClass
        {
            private int value = 1;
        }

        static public void Test()
        {
        }
    }
}
