/*
 * Holds the loaded case ID in a static field shared across pages.
 */
using System.Runtime.Serialization.Json;

namespace ZaltaLix
{
    public static class TransitionDataHandler
    {
        public static string caseID;
    }
}
