using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Threading;

namespace ZALTANO.DriversWorkSpace.Update
{
	/// <summary>
	/// Установка обновления клиента: ждет завершения клиента, распаковывает Update\Update.zip
	/// поверх каталога программы, удаляет архив и снова запускает клиент с ключом /AfterUpdate.
	/// </summary>
	internal static class Program
	{
		private static void Main(string[] args)
		{
			string exeDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			string updatePath = Path.Combine(Path.Combine(exeDirectory, "Update"), "Update.zip");

			try
			{
				// WaitForExit под Mono не ждет процесс, запущенный не этим процессом: опрашиваем HasExited
				Process client = Process.GetProcessById(int.Parse(args[0]));
				while (!client.HasExited)
				{
					Thread.Sleep(200);
				}
			}
			catch (ArgumentException)
			{
				// клиент уже завершился
			}

			using (ZipArchive archive = ZipFile.OpenRead(updatePath))
			{
				foreach (ZipArchiveEntry entry in archive.Entries)
				{
					string fileName = Path.Combine(exeDirectory, entry.FullName);
					Directory.CreateDirectory(Path.GetDirectoryName(fileName));
					if (entry.Name.Length > 0)
					{
						entry.ExtractToFile(fileName, true);
					}
				}
			}
			File.Delete(updatePath);

			Process.Start(new ProcessStartInfo(Path.Combine(exeDirectory, "DriversWorkplace.exe"), "/AfterUpdate"));
		}
	}
}
