// The example caller: it stands in for the drawing program, opening an exercise or a practice
// plan in its window class and running one job of the print module on it.
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;
using QuabeLix.App_Manager;
using QuabeLix.DrawTools.Utils;
using QuabeLix.PrintManager;

static class Program
{
	[STAThread]
	static int Main(string[] args)
	{
		if (args.Length < 2)
		{
			Console.Error.WriteLine("usage: Example.exe FILE.xml preview|print|warmup|pdf|email PDF|autopdf PDF|pagesetup");
			return 2;
		}
		string xml = File.ReadAllText(args[0]);
		string pdfFile = args.Length > 2 ? Path.GetFullPath(args[2]) : "";
		XmlToDDObject loader = new XmlToDDObject();
		Form form;
		if (XElement.Parse(xml).Name == "SeanceEntrainement")
			form = new practForm { Seance1 = loader.loadXMLSeanceEntrainement(xml) };
		else
			form = new ExercForm { Exerc1 = loader.loadXMLExercice(xml) };

		PrintMngr printMngr = new PrintMngr();
		switch (args[1])
		{
			case "preview": printMngr.PrintForm(form, false); break;
			case "print": printMngr.PrintForm(form, true); break;
			case "pdf": Console.WriteLine("PDF dialog confirmed: " + printMngr.PDFForm(form, "")); break;
			case "email": Console.WriteLine("PDF dialog confirmed: " + printMngr.PDFForm(form, pdfFile)); break;
			case "pagesetup": PrintManagerPrefs.GetPrinterSetupInfo(); break;
			case "warmup":
			case "autopdf":
				ExercForm exercForm = form as ExercForm;
				if (exercForm == null)
				{
					Console.Error.WriteLine(args[1] + " takes an exercise file");
					return 2;
				}
				if (args[1] == "warmup")
					printMngr.PrintTestExercice(exercForm.Exerc1);
				else
					Console.WriteLine("PDF dialog confirmed: " + printMngr.PDFFormAuto(exercForm.Exerc1, pdfFile));
				break;
			default:
				Console.Error.WriteLine("unknown job " + args[1]);
				return 2;
		}
		return 0;
	}
}
