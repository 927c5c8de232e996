// Stand-in for Unity's assertions (UnityEngine.Assertions): not the engine.
// As in a player build, a failed assertion is logged as an error, not thrown.
using System;
using System.Collections.Generic;

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        public AssertionException(string message, string userMessage) : base(userMessage == null ? message : message + "\n" + userMessage) { }
    }

    public static class Assert
    {
        /// <summary>
        /// Failures are logged with Debug.LogError, whereas Unity logs a failed assertion with
        /// Debug.LogAssertion, under the separate Assert log type.
        /// </summary>
        static void Fail(string message, string userMessage) => Debug.LogError(new AssertionException(message, userMessage).Message);
        static bool IsNullish(object o) => o is Object u ? u == null : o == null;

        public static void IsTrue(bool condition, string message = null) { if (!condition) Fail("Assertion failure. Value was False", message); }
        public static void IsFalse(bool condition, string message = null) { if (condition) Fail("Assertion failure. Value was True", message); }
        public static void IsNull(object value, string message = null) { if (!IsNullish(value)) Fail($"Assertion failure. Value was not Null: {value}", message); }
        public static void IsNotNull(object value, string message = null) { if (IsNullish(value)) Fail("Assertion failure. Value was Null", message); }
        public static void AreEqual<T>(T expected, T actual, string message = null)
        {
            if (!EqualityComparer<T>.Default.Equals(expected, actual)) Fail($"Assertion failure. Values are not equal.\nExpected: {expected} == {actual}", message);
        }
        public static void AreNotEqual<T>(T expected, T actual, string message = null)
        {
            if (EqualityComparer<T>.Default.Equals(expected, actual)) Fail($"Assertion failure. Values are equal.\nExpected: {expected} != {actual}", message);
        }
    }
}
