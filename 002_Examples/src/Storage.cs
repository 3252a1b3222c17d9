/*
 * Reports free space in whole megabytes for internal storage and for real external storage. It
 * does this by building an android.os.StatFs on a directory path taken from AndroidUtil or Unity.
 */
using UnityEngine;

public static class Storage
{
    public static int ExternalStorageAvailableMb
    {
        get
        {
            // Zero means "no usable separate volume": storage that is not writable, emulated
            // (backed by internal storage), or not mounted.
            if (!AndroidUtil.writeableExternalStorage)
            {
                return 0;
            }
            if (AndroidUtil.isExternalStorageEmulated())
            {
                return 0;
            }
            if (AndroidUtil.getExternalStorageState() != "mounted")
            {
                return 0;
            }
            return Storage.CalcStorageAvailableMb(AndroidUtil.externalFilesPath);
        }
    }

    public static int InternalStorageAvailableMb
    {
        get
        {
            return Storage.CalcStorageAvailableMb(UnityEngine.Application.persistentDataPath);
        }
    }

    private static int CalcStorageAvailableMb(string path)
    {
        AndroidJavaObject statFs = new AndroidJavaObject("android.os.StatFs", new object[]
        {
            path
        });
        int apiLevel = AndroidUtil.apiLevel;
        // From level 18 on, the long-returning getters are used. For example, 1,000,000 blocks ×
        // 4096 bytes = 4,096,000,000 bytes, and dividing by 1,048,576 gives 3906 MB.
        if (apiLevel > 17)
        {
            long availableBlocksLong = statFs.Call<long>("getAvailableBlocksLong", new object[0]);
            long blockSizeLong = statFs.Call<long>("getBlockSizeLong", new object[0]);
            statFs.Dispose();
            long availableBytesLong = availableBlocksLong * blockSizeLong;
            return (int)(availableBytesLong / 1048576L);
        }
        int availableBlocks = statFs.Call<int>("getAvailableBlocks", new object[0]);
        int blockSize = statFs.Call<int>("getBlockSize", new object[0]);
        statFs.Dispose();
        // Casting to long before multiplying keeps the product from overflowing int, since
        // 1,000,000 × 4096 already exceeds int's range.
        long availableBytes = (long)availableBlocks * blockSize;
        return (int)(availableBytes / 1048576L);
    }
}
