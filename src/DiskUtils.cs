using System;
using System.IO;
using UnityEngine;

/// <summary>
/// A buffer file of 32 blocks kept in persistentDataPath. It reserves disk space: when the disk is
/// full, saves give up a block (FreeBlock) to go on; OnNumberOfBlockChanged tells how many blocks
/// are left.
/// </summary>
public static class DiskUtils
{
    private const int BlockCount = 32;
    private const int BlockSize = 16 * 1024;
    private const string BufferFileName = "disk_buffer";

    public static Action<int> OnNumberOfBlockChanged;

    private static string BufferFile => Path.Combine(Application.persistentDataPath, BufferFileName);

    /// <summary>
    /// Makes (or fills up again) the buffer to 32 blocks; false when the disk cannot hold it.
    /// </summary>
    public static bool AllocateBufferFile()
    {
        var before = AllocatedBlockCount();
        try
        {
            using (var stream = new FileStream(BufferFile, FileMode.OpenOrCreate, FileAccess.Write))
            {
                var block = new byte[BlockSize];
                stream.Position = before * (long)BlockSize;
                for (var i = before; i < BlockCount; i++)
                {
                    stream.Write(block, 0, block.Length);
                }

                stream.SetLength(BlockCount * (long)BlockSize);
            }
        }
        catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
        {
            Debug.LogWarning("Buffer file cannot be allocated: " + e.Message);
            return false;
        }
        finally
        {
            var after = AllocatedBlockCount();
            if (after != before)
            {
                OnNumberOfBlockChanged?.Invoke(after);
            }
        }

        return true;
    }

    /// <summary>
    /// Whole blocks the buffer file holds now.
    /// </summary>
    public static int AllocatedBlockCount()
    {
        var file = new FileInfo(BufferFile);
        return file.Exists ? (int)Math.Min(BlockCount, file.Length / BlockSize) : 0;
    }

    /// <summary>
    /// Gives one block back to the disk.
    /// </summary>
    public static void FreeBlock()
    {
        var count = AllocatedBlockCount();
        if (count == 0)
        {
            return;
        }

        using (var stream = new FileStream(BufferFile, FileMode.Open, FileAccess.Write))
        {
            stream.SetLength((count - 1) * (long)BlockSize);
        }

        OnNumberOfBlockChanged?.Invoke(count - 1);
    }

    /// <summary>
    /// Whether a failed write means the disk is full.
    /// </summary>
    public static bool IsDiskFull(IOException e)
    {
        const int diskFullWindows = unchecked((int)0x80070070);
        const int diskFullUnix = 28;
        return e.HResult == diskFullWindows || (e.HResult & 0xFFFF) == diskFullUnix || e.Message.Contains("space");
    }
}
