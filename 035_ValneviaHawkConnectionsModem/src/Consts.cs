/*
 * Holds the Hayes AT command strings, integer timing and retry limits, and the verbose result
 * texts used when talking to a modem.
 */
namespace Valnevia.Hawk.Connections.Modem
{
    internal static class Consts
    {
        public const string ATString = "AT\r";
        /// <summary>
        /// E0 turns command echo off and V1 selects word results; it stops at S7= with no carriage
        /// return, unlike complete commands.
        /// </summary>
        public const string DefaultInitString = "ATE0V1S7=";
        public const string InitString1 = "ATS0=0\r";
        /// <summary>
        /// Tone-dial prefix, also lacking a carriage return.
        /// </summary>
        public const string CallString = "ATDT";
        public const string HangUpString = "ATH\r";
        /// <summary>
        /// Hayes escape from data to command mode.
        /// </summary>
        public const string EscString = "+++";
        public const int WaitConnectTimeout = 60;
        public const int WaitAnswerTimeout = 2;
        public const int DTRResetTimeout = 20;
        public const int RedialTimeout = 2;
        public const int MaxNoAnswerCount = 3;
        public const int MinModemAnswerLength = 6;

        // Answer strings
        public const string OkAnswer = "OK";
        public const string ErrorAnswer = "ERROR";
        public const string NoCarrierAnswer = "NO CARRIER";
        public const string ConnectAnswer = "CONNECT";
        public const string NoDialtonAnswer = "NO DIALTONE";
        public const string BusyAnswer = "BUSY";
        public const string NoAnswerAnswer = "NO ANSWER";
    }
}
