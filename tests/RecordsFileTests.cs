/*
 * The records file in the save folder is tested: records written by SavePlayerData load back
 * unchanged, and a file holding a BinaryFormatter-serialized object of another type makes
 * LoadPlayerData throw.
 */
using System.Collections;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

public class RecordsFileTests : GameTest
{
    [Fact]
    public void SavedRecordsLoadBack()
    {
        PlayerDataOperator records = PlayerDataOperator.GetInstance();
        records.LoadPlayerData().list_levelScore.Add(new PlayerLevelRecord { LevelIndex = 1, starCount = 2 });
        records.SavePlayerData();

        PlayerLevelRecord loaded = Assert.Single(records.LoadPlayerData().list_levelScore);
        Assert.Equal(1, loaded.LevelIndex);
        Assert.Equal(2, loaded.starCount);
    }

    [Fact]
    public void FileNamingAnotherTypeIsRefused()
    {
        using (FileStream file = File.Create(Application.persistentDataPath + "/playerData.txt"))
        {
            // A serialized ArrayList is written under the records file's name.
            new BinaryFormatter().Serialize(file, new ArrayList());
        }

        // Loading this file must throw a SerializationException rather than return the other type.
        Assert.Throws<SerializationException>(() => PlayerDataOperator.GetInstance().LoadPlayerData());
    }
}
