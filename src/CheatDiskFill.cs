/*
 * Cheat that fills persistent storage with disk_fill_N files of up to 1 GB each, with buttons to
 * delete those files and to free blocks tracked by DiskUtils.
 */
using System.IO;

using com.calnero.managers.cheatManager;

using UnityEngine;

public class CheatDiskFill : BaseCheat
{
	public override void Prepare()
	{
		CheatArgumentHelper.SetIntArgument(this, "Block Size KB", 1024);
		CheatArgumentHelper.SetButtonArgument(this, "Clear Disk Fill", () => Directory.GetFiles(Application.persistentDataPath, "disk_fill_*").ForEach(File.Delete));
		CheatArgumentHelper.SetInfo(this, "Allocated Block Count", DiskUtils.AllocatedBlockCount().ToString());
		CheatArgumentHelper.SetButtonArgument(this, "Deallocate Block", () => DiskUtils.FreeBlock());
	}

	public override void ApplyCheat()
	{
		int? blockSizeKb = CheatArgumentHelper.GetIntArgument(this, "Block Size KB");

		// Block size is 1024 bytes times the argument: the default 1024 gives 1,048,576-byte
		// blocks, and a missing or non-positive value leaves 1024-byte blocks.
		long blockSizeByte = 1024;
		if (blockSizeKb.HasValue && blockSizeKb.Value > 0)
		{
			blockSizeByte *= blockSizeKb.Value;
		}
		byte[] blockArray = new byte[blockSizeByte];

		string path = Application.persistentDataPath + "/disk_fill_";
		int i = 0;
		// The loop has no exit condition; it ends only when an exception, such as a failed write
		// on a full disk, leaves it.
		while (true)
		{
			// OpenOrCreate plus seeking to the end resumes any file already present.
			using (FileStream fs = new FileStream(path + i++, FileMode.OpenOrCreate))
			{
				fs.Seek(0, SeekOrigin.End);
				while (fs.Length < 1073741824) // 1 GB
				{
					fs.Write(blockArray, 0, blockArray.Length);
					fs.Flush();
				}
			}
		}
	}
}
