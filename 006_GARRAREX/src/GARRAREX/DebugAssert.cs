using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

using Cysharp.Text;

namespace GARRAREX
{
    /// <summary>
    /// Static assertion helpers. Every check returns true on success and false on failure; since
    /// Assert below is empty, nothing is thrown or logged.
    /// </summary>
    public sealed class DebugAssert
    {
        static public bool UNIT_TESTING;

        /// <summary>
        /// Empty in this build, so calling it has no effect.
        /// </summary>
        static public void SignalSafeToAssert()
        {
        }

        /// <summary>
        /// Empty in this build, so calling it has no effect.
        /// </summary>
        static public void SignalNotSafeToAssert()
        {
        }


        /// <summary>
        /// Returns true whatever the condition. A failed check is seen only through the false that
        /// Fail returns.
        /// </summary>
        static public bool Assert(bool condition)
        {
            return true;
        }

        /// <summary>
        /// Ignores the format and its arguments and always returns true.
        /// </summary>
        static public bool Assert(bool condition, string format, params object[] args)
        {
            return true;
        }
        static public bool Assert(bool condition, string message)
        {
            return true;
        }

        /// <summary>
        /// Ignores its input and always returns true.
        /// </summary>
        static public bool Message(string format, params object[] args)
        {
            return true;
        }
        static public bool Message(string message)
        {
            return true;
        }

        static public bool IsTrue(bool condition)
        {
            // Returns early so that a passing check builds no failure text.
            if (condition)
            {
                return true;
            }
            return IsTrue(condition, null);
        }

        static public bool IsTrue(
            bool condition,
            string message)
        {
            if (condition)
            {
                return true;
            }
            // Example: a false condition gives "Value was False", a new line, then "Expected:
            // True".
            return Fail(BooleanFailureMessage(true), message);
        }

        static public bool IsFalse(bool condition)
        {
            // Returns early so that a passing check builds no failure text.
            if (condition == false)
            {
                return true;
            }
            return IsFalse(condition, null);
        }

        static public bool IsFalse(
            bool condition,
            string message)
        {
            if (condition == false)
            {
                return true;
            }
            return Fail(BooleanFailureMessage(false), message);
        }

        // Asserts that the value provided matches the expected value to within default tolerance.
        static public bool AreApproximatelyEqual(
            float expected,
            float actual)
        {
            // Float is never a UnityEngine.Object, so the Unity default-tolerance comparer always
            // decides.
            return AreEqual(expected, actual, null, Comparers.FloatComparer.s_ComparerWithDefaultTolerance);
        }

        // Asserts that the value provided matches the expected value to within default tolerance.
        static public bool AreApproximatelyEqual(
            float expected,
            float actual,
            string message)
        {
            return AreEqual(expected, actual, message, Comparers.FloatComparer.s_ComparerWithDefaultTolerance);
        }

        // Asserts that the value provided matches the expected value to within the specified tolerance.
        static public bool AreApproximatelyEqual(
            float expected,
            float actual,
            float tolerance)
        {
            return AreApproximatelyEqual(expected, actual, tolerance, null);
        }

        // Asserts that the value provided matches the expected value to within the specified tolerance.
        static public bool AreApproximatelyEqual(
            float expected,
            float actual,
            float tolerance,
            string message)
        {
            // A new comparer is built on every call with the given tolerance.
            return AreEqual(expected, actual, message, new Comparers.FloatComparer(tolerance));
        }

        // Asserts that the value provided does not match the expected value to within default tolerance.
        static public bool AreNotApproximatelyEqual(
            float expected,
            float actual)
        {
            return AreNotEqual(expected, actual, null, Comparers.FloatComparer.s_ComparerWithDefaultTolerance);
        }

        // Asserts that the value provided does not match the expected value to within default tolerance.
        static public bool AreNotApproximatelyEqual(
            float expected,
            float actual,
            string message)
        {
            return AreNotEqual(expected, actual, message, Comparers.FloatComparer.s_ComparerWithDefaultTolerance);
        }

        // Asserts that the value provided does not match the expected value to within the specified tolerance.
        static public bool AreNotApproximatelyEqual(
            float expected,
            float actual,
            float tolerance)
        {
            return AreNotApproximatelyEqual(expected, actual, tolerance, null);
        }

        // Asserts that the value provided does not match the expected value to within the specified tolerance.
        static public bool AreNotApproximatelyEqual(
            float expected,
            float actual,
            float tolerance,
            string message)
        {
            // Passes only when the two values fall outside the tolerance.
            return AreNotEqual(expected, actual, message, new Comparers.FloatComparer(tolerance));
        }

        // Asserts that the value provided matches the expected value (bool, int, float, object).
        static public bool AreEqual<T>(T expected, T actual)
        {
            return AreEqual(expected, actual, null);
        }

        // Asserts that the value provided matches the expected value (bool, int, float, object).
        static public bool AreEqual<T>(T expected, T actual, string message)
        {
            return AreEqual(expected, actual, message, EqualityComparer<T>.Default);
        }

        // Asserts that the value provided matches the expected value based on the provided comparer (bool, int, float, object).
        static public bool AreEqual<T>(T expected, T actual, string message, IEqualityComparer<T> comparer)
        {
            // For a value type T, the value is boxed and the cast yields null, so only reference
            // types can take the Unity branch.
            var expectedAsObject = expected as UnityEngine.Object;
            var actualAsObject = actual as UnityEngine.Object;

            // If either side is a Unity object, the supplied comparer is ignored. The Unity
            // overload's == then treats a destroyed object as equal to null.
            if (expectedAsObject != null || actualAsObject != null)
                return AreEqual(expectedAsObject, actualAsObject, message);

            // The arguments are passed as (actual, expected). This matters only for a comparer
            // that is not symmetric. A null comparer throws NullReferenceException here.
            if (comparer.Equals(actual, expected))
                return true;

            // Example: actual 3 and expected 4 give "Values are not equal.", a new line, then
            // "Expected: 3 == 4".
            return Fail(GetEqualityMessage(actual, expected, true), message);
        }

        // Asserts that the value provided matches the expected value using operator==.
        static public bool AreEqual(
            UnityEngine.Object expected,
            UnityEngine.Object actual,
            string message)
        {
            // Uses Unity's overloaded ==, so a destroyed object compares equal to null and to
            // other destroyed references.
            if (actual == expected) return true;

            return Fail(GetEqualityMessage(actual, expected, true), message);
        }

        // Asserts that the value provided does not match the expected value (bool, int, float, object).
        static public bool AreNotEqual<T>(
            T expected,
            T actual)
        {
            return AreNotEqual(expected, actual, null);
        }

        // Asserts that the value provided does not match the expected value (bool, int, float, object).
        static public bool AreNotEqual<T>(
            T expected,
            T actual,
            string message)
        {
            return AreNotEqual(expected, actual, message, EqualityComparer<T>.Default);
        }

        // Asserts that the value provided does not match the expected value based on the provided comparer (bool, int, float, object).
        static public bool AreNotEqual<T>(
            T expected,
            T actual,
            string message,
            IEqualityComparer<T> comparer)
        {
            // Same routing as AreEqual: any Unity object on either side bypasses the comparer.
            var expectedAsObject = expected as UnityEngine.Object;
            var actualAsObject = actual as UnityEngine.Object;
            if (expectedAsObject != null || actualAsObject != null)
                return AreNotEqual(expectedAsObject, actualAsObject, message);

            if (!comparer.Equals(actual, expected))
                return true;

            return Fail(GetEqualityMessage(actual, expected, false), message);
        }

        // Asserts that the value provided does not match the expected value.
        static public bool AreNotEqual(
            UnityEngine.Object expected,
            UnityEngine.Object actual,
            string message)
        {
            // Unity's != counts a destroyed object as null, so a destroyed object and null are
            // treated as equal.
            if (actual != expected) return true;

            return Fail(GetEqualityMessage(actual, expected, false), message);
        }

        // Asserts that the value provided is null.
        static public bool IsNull<T>(T value) where T : class
        {
            return IsNull(value, null);
        }

        // Asserts that the value provided is null. Type aware.
        static public bool IsNull<T>(T value, string message) where T : class
        {
            // The choice is made from the static type T. When T is a wider type such as object, a
            // destroyed Unity object is checked by reference and counts as non-null.
            if (typeof(UnityEngine.Object).IsAssignableFrom(typeof(T)))
                return IsNull(value as UnityEngine.Object, message);

            if (value == null) return true;

            return Fail(NullFailureMessage(value, true), message);
        }

        // Asserts that the value provided is null.
        static public bool IsNull(UnityEngine.Object value, string message)
        {
            // Unity's == makes a destroyed object pass as null.
            if (value == null) return true;

            return Fail(NullFailureMessage(value, true), message);
        }

        // Asserts that the value provided is not null.
        static public bool IsNotNull<T>(T value) where T : class
        {
            return IsNotNull(value, null);
        }

        // Asserts that the value provided is not null. Type aware.
        static public bool IsNotNull<T>(T value, string message) where T : class
        {
            // The choice is made from the static type T, as in IsNull.
            if (typeof(UnityEngine.Object).IsAssignableFrom(typeof(T)))
                return IsNotNull(value as UnityEngine.Object, message);

            if (value != null) return true;

            return Fail(NullFailureMessage(value, false), message);
        }

        // Asserts that the value provided is not null.
        static public bool IsNotNull(UnityEngine.Object value, string message)
        {
            // A destroyed Unity object fails this check because Unity's != reports it as null.
            if (value != null) return true;

            return Fail(NullFailureMessage(value, false), message);
        }

        // SBYTE ////////////////////////////////

        // Asserts that the value provided matches the expected value (bool, int, float, object).
        static public bool AreEqual(sbyte expected, sbyte actual)
        {
            // Matching values return here without entering the generic path and its conversions.
            if (expected == actual)
                return true;
            return AreEqual<sbyte>(expected, actual, null);
        }

        // Asserts that the value provided matches the expected value (bool, int, float, object).
        static public bool AreEqual(sbyte expected, sbyte actual, string message)
        {
            if (expected == actual)
                return true;
            return AreEqual<sbyte>(expected, actual, message);
        }

        // Asserts that the value provided does not match the expected value (bool, int, float, object).
        static public bool AreNotEqual(sbyte expected, sbyte actual)
        {
            // Differing values return here without entering the generic path.
            if (expected != actual)
                return true;
            return AreNotEqual<sbyte>(expected, actual, null);
        }

        // Asserts that the value provided does not match the expected value (bool, int, float, object).
        static public bool AreNotEqual(sbyte expected, sbyte actual, string message)
        {
            if (expected != actual)
                return true;
            return AreNotEqual<sbyte>(expected, actual, message);
        }

        // BYTE ////////////////////////////////
        // Asserts that the value provided matches the expected value (bool, int, float, object).
        static public bool AreEqual(byte expected, byte actual)
        {
            // Matching values return here without entering the generic path.
            if (expected == actual)
                return true;
            return AreEqual<byte>(expected, actual, null);
        }

        // Asserts that the value provided matches the expected value (bool, int, float, object).
        static public bool AreEqual(byte expected, byte actual, string message)
        {
            if (expected == actual)
                return true;
            return AreEqual<byte>(expected, actual, message);
        }

        // Asserts that the value provided does not match the expected value (bool, int, float, object).
        static public bool AreNotEqual(byte expected, byte actual)
        {
            if (expected != actual)
                return true;
            return AreNotEqual<byte>(expected, actual, null);
        }

        // Asserts that the value provided does not match the expected value (bool, int, float, object).
        static public bool AreNotEqual(byte expected, byte actual, string message)
        {
            if (expected != actual)
                return true;
            return AreNotEqual<byte>(expected, actual, message);
        }

        // CHAR ////////////////////////////////
        // Asserts that the value provided matches the expected value (bool, int, float, object).
        static public bool AreEqual(char expected, char actual)
        {
            // Matching values return here without entering the generic path.
            if (expected == actual)
                return true;
            return AreEqual<char>(expected, actual, null);
        }

        // Asserts that the value provided matches the expected value (bool, int, float, object).
        static public bool AreEqual(char expected, char actual, string message)
        {
            if (expected == actual)
                return true;
            return AreEqual<char>(expected, actual, message);
        }

        // Asserts that the value provided does not match the expected value (bool, int, float, object).
        static public bool AreNotEqual(char expected, char actual)
        {
            if (expected != actual)
                return true;
            return AreNotEqual<char>(expected, actual, null);
        }

        // Asserts that the value provided does not match the expected value (bool, int, float, object).
        static public bool AreNotEqual(char expected, char actual, string message)
        {
            if (expected != actual)
                return true;
            return AreNotEqual<char>(expected, actual, message);
        }

        // SHORT ////////////////////////////////
        static public bool AreEqual(short expected, short actual)
        {
            // Matching values return here without entering the generic path.
            if (expected == actual)
                return true;
            return AreEqual<short>(expected, actual, null);
        }

        static public bool AreEqual(short expected, short actual, string message)
        {
            if (expected == actual)
                return true;

            return AreEqual<short>(expected, actual, message);
        }

        static public bool AreNotEqual(short expected, short actual)
        {
            if (expected != actual)
                return true;
            return AreNotEqual<short>(expected, actual, null);
        }

        static public bool AreNotEqual(short expected, short actual, string message)
        {
            if (expected != actual)
                return true;

            return AreNotEqual<short>(expected, actual, message);
        }

        // USHORT ////////////////////////////////
        static public bool AreEqual(ushort expected, ushort actual)
        {
            // Matching values return here without entering the generic path.
            if (expected == actual)
                return true;
            return AreEqual<ushort>(expected, actual, null);
        }

        static public bool AreEqual(ushort expected, ushort actual, string message)
        {
            if (expected == actual)
                return true;

            return AreEqual<ushort>(expected, actual, message);
        }

        static public bool AreNotEqual(ushort expected, ushort actual)
        {
            if (expected != actual)
                return true;
            return AreNotEqual<ushort>(expected, actual, null);
        }

        static public bool AreNotEqual(ushort expected, ushort actual, string message)
        {
            if (expected != actual)
                return true;

            return AreNotEqual<ushort>(expected, actual, message);
        }

        // INT ////////////////////////////////
        static public bool AreEqual(int expected, int actual)
        {
            // Matching values return here without entering the generic path.
            if (expected == actual)
                return true;
            return AreEqual<int>(expected, actual, null);
        }

        static public bool AreEqual(int expected, int actual, string message)
        {
            if (expected == actual)
                return true;

            return AreEqual<int>(expected, actual, message);
        }

        static public bool AreNotEqual(int expected, int actual)
        {
            if (expected != actual)
                return true;
            return AreNotEqual<int>(expected, actual, null);
        }

        static public bool AreNotEqual(int expected, int actual, string message)
        {
            if (expected != actual)
                return true;

            return AreNotEqual<int>(expected, actual, message);
        }

        // UINT ////////////////////////////////
        static public bool AreEqual(uint expected, uint actual)
        {
            // Matching values return here without entering the generic path.
            if (expected == actual)
                return true;
            return AreEqual<uint>(expected, actual, null);
        }

        static public bool AreEqual(uint expected, uint actual, string message)
        {
            if (expected == actual)
                return true;

            return AreEqual<uint>(expected, actual, message);
        }

        static public bool AreNotEqual(uint expected, uint actual)
        {
            if (expected != actual)
                return true;
            return AreNotEqual<uint>(expected, actual, null);
        }

        static public bool AreNotEqual(uint expected, uint actual, string message)
        {
            if (expected != actual)
                return true;

            return AreNotEqual<uint>(expected, actual, message);
        }

        /// LONG ////////////////////////////////
        static public bool AreEqual(long expected, long actual)
        {
            // Matching values return here without entering the generic path.
            if (expected == actual)
                return true;
            return AreEqual<long>(expected, actual, null);
        }

        static public bool AreEqual(long expected, long actual, string message)
        {
            if (expected == actual)
                return true;

            return AreEqual<long>(expected, actual, message);
        }

        static public bool AreNotEqual(long expected, long actual)
        {
            if (expected != actual)
                return true;
            return AreNotEqual<long>(expected, actual, null);
        }

        static public bool AreNotEqual(long expected, long actual, string message)
        {
            if (expected != actual)
                return true;

            return AreNotEqual<long>(expected, actual, message);
        }

        // ULONG ////////////////////////////////
        static public bool AreEqual(ulong expected, ulong actual)
        {
            // Matching values return here without entering the generic path.
            if (expected == actual)
                return true;
            return AreEqual<ulong>(expected, actual, null);
        }

        static public bool AreEqual(ulong expected, ulong actual, string message)
        {
            if (expected == actual)
                return true;

            return AreEqual<ulong>(expected, actual, message);
        }

        static public bool AreNotEqual(ulong expected, ulong actual)
        {
            if (expected != actual)
                return true;
            // With no type argument, this binds to the non-generic ulong overload below, which
            // repeats the check and then calls the generic one.
            return AreNotEqual(expected, actual, null);
        }

        static public bool AreNotEqual(ulong expected, ulong actual, string message)
        {
            if (expected != actual)
                return true;

            return AreNotEqual<ulong>(expected, actual, message);
        }

        ////////////////////////////////////////

        static bool Fail(
            string message,
            string userMessage)
        {
            // A null message gets the default text. None of the builders below ever produce null.
            if (message == null)
                message = "Assertion has failed\n";

            // The caller's text goes first on its own line. Example: "hp", a new line, then
            // "Values are not equal.", and so on.
            if (userMessage != null)
                message = userMessage + "\n" + message;

            // Assert is empty, so the outcome depends only on the false returned below.
            Assert(false, message);

            // Always false, so each check's return value directly means failure.
            return false;
        }

        static string GetMessage(string failureMessage)
        {
            // The format string only copies the text; calling ToString on the resulting string
            // returns the same string.
            var ret = ZString.Format("{0}", failureMessage);
            return ret.ToString();
        }

        static string GetMessage(string failureMessage, string expected)
        {
            // Gives the failure text, Environment.NewLine, then "Expected: " and the expected
            // text.
            return GetMessage(ZString.Format("{0}{1}{2} {3}", failureMessage, Environment.NewLine, "Expected:", expected));
        }

        static string GetEqualityMessage(
            object actual,
            object expected,
            bool expectEqual)
        {
            // The argument order puts actual before expected and places the operator between them,
            // so the text reads "actual == expected".
            return GetMessage(
                ZString.Format("Values are {0}equal.", expectEqual ? "not " : ""),
                ZString.Format("{0} {2} {1}", actual, expected, expectEqual ? "==" : "!="));
        }

        static string NullFailureMessage(
            object value,
            bool expectNull)
        {
            // The value itself is not printed. Example: when null is expected, the text is "Value
            // was not Null", a new line, then "Expected: Value was Null".
            return GetMessage(
                ZString.Format("Value was {0}Null", expectNull ? "not " : ""),
                ZString.Format("Value was {0}Null", expectNull ? "" : "not "));
        }

        static string BooleanFailureMessage(bool expected)
        {
            // Example: false expected gives "Value was True", a new line, then "Expected: False".
            return GetMessage("Value was " + !expected, expected.ToString());
        }

        /// <summary>
        /// Empty in this build, so calling it has no effect.
        /// </summary>
        static public void RegisterExceptionHandling()
        {
        }

        /// <summary>
        /// Empty in this build, so calling it has no effect.
        /// </summary>
        static public void UnRegisterExceptionHandling()
        {
        }


        /////////////////////////////////////////////////
        /// Handle Exceptions
        /////////////////////////////////////////////////
        private static void HandleException(
            string condition,
            string stackTrace,
            LogType type)
        {
        }
    }
}
