/*
 * Supplies the world map as an int array parsed from an assigned text asset.
 */
using UnityEngine;

public class FileMapProvider : WorldMapProvider
{
    public TextAsset mapSource;

    public override int[] GetMap()
    {
        return DataConvert.GetIntArray(mapSource.text);
    }
}
