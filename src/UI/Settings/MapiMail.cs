/*
 * Opens the system's Simple MAPI mail window with one recipient and an optional attachment by
 * calling MAPISendMail from MAPI32.DLL. SendWithAttachment copies the recipient and file
 * descriptors into unmanaged memory, points the message at them and makes the call. It frees that
 * memory in a finally block whether the call returns or throws. The MAPI result code goes back to
 * the caller unchanged.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UI.Settings
{
    internal static class MapiMail
    {
        /// <summary>
        /// MAPI_DIALOG shows the compose window so the user edits and sends the mail. MAPI_LOGON_UI
        /// allows a logon prompt. MAPI_TO marks the recipient as a "To" address.
        /// </summary>
        private const int MAPI_DIALOG = 0x00000008;
        private const int MAPI_LOGON_UI = 0x00000001;
        private const int MAPI_TO = 0x00000001;
        public const int SUCCESS = 0;
        public const int USER_ABORT = 1;

        /// <summary>
        /// Field order and types must match the native structure, since sequential layout maps
        /// fields by position. Strings are marshalled as ANSI.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiMessage
        {
            public int Reserved;
            public string Subject;
            public string NoteText;
            public string MessageType;
            public string DateReceived;
            public string ConversationID;
            public int Flags;
            public IntPtr Originator;
            public int RecipCount;
            public IntPtr Recipients;
            public int FileCount;
            public IntPtr Files;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiRecipDesc
        {
            public int Reserved;
            public int RecipClass;
            public string Name;
            public string Address;
            public int eIDSize;
            public IntPtr EntryID;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiFileDesc
        {
            public int Reserved;
            public int Flags;
            public int Position;
            public string PathName;
            public string FileName;
            public IntPtr FileType;
        }

        [DllImport("MAPI32.DLL", CharSet = CharSet.Ansi)]
        private static extern int MAPISendMail(
            IntPtr session, IntPtr hwnd, MapiMessage message, int flags, int reserved);

        public static int SendWithAttachment(
            string recipient, string subject, string body, string attachmentPath)
        {
            var msg = new MapiMessage { Subject = subject, NoteText = body };
            IntPtr pRecips = IntPtr.Zero;
            IntPtr pFiles = IntPtr.Zero;

            try
            {
                var recip = new MapiRecipDesc
                {
                    RecipClass = MAPI_TO,
                    Name = recipient,
                    Address = "SMTP:" + recipient
                };

                // The descriptor is copied into unmanaged memory because the message refers to
                // recipients through a pointer. Passing false tells StructureToPtr there is no
                // earlier content at that address to release.
                pRecips = Marshal.AllocHGlobal(Marshal.SizeOf(recip));
                Marshal.StructureToPtr(recip, pRecips, false);
                msg.RecipCount = 1;
                msg.Recipients = pRecips;

                // An empty or missing attachment path still opens the mail window, just with
                // FileCount left at 0.
                if (!string.IsNullOrEmpty(attachmentPath) && File.Exists(attachmentPath))
                {
                    var file = new MapiFileDesc
                    {
                        Position = -1,
                        PathName = attachmentPath,
                        FileName = Path.GetFileName(attachmentPath)
                    };

                    pFiles = Marshal.AllocHGlobal(Marshal.SizeOf(file));
                    Marshal.StructureToPtr(file, pFiles, false);
                    msg.FileCount = 1;
                    msg.Files = pFiles;
                }

                // A zero session handle lets MAPI log on by itself, and MAPI_LOGON_UI lets it
                // prompt the user while doing so.
                return MAPISendMail(
                    IntPtr.Zero, IntPtr.Zero, msg,
                    MAPI_LOGON_UI | MAPI_DIALOG, 0);
            }
            finally
            {
                // Each block is freed only if it was allocated, so an exception before the
                // allocation skips it.
                if (pRecips != IntPtr.Zero) Marshal.FreeHGlobal(pRecips);
                if (pFiles != IntPtr.Zero) Marshal.FreeHGlobal(pFiles);
            }
        }
    }
}
