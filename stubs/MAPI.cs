// Stand-in for SendFileTo's MAPI mail helper: instead of opening the mail program, SendMailPopup
// reports the message and the path of each attached file on standard output.
using System;
using System.Collections.Generic;

namespace SendFileTo
{
	public class MAPI
	{
		private List<string> attachments = new List<string>();

		public bool AddAttachment(string strAttachmentFileName)
		{
			attachments.Add(strAttachmentFileName);
			return true;
		}

		public int SendMailPopup(string strSubject, string strBody)
		{
			Console.WriteLine("MAPI: new message, subject \"" + strSubject + "\", body \"" + strBody + "\"");
			foreach (string path in attachments)
			{
				Console.WriteLine("MAPI: attachment " + path);
			}
			return 0;
		}
	}
}
