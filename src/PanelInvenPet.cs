/*
 * Fills the inventory panel with pets. A group's pets come from the pet table's collection row,
 * sorted by their order field, and each is flagged as owned if it is in the user's purchased pets
 * and as new if local storage holds a key for it. The curGid cache means a group is rebuilt only
 * when a different id is asked for. Closing reports a pet change if the active pet differs from
 * the one at open time, and the reward request names the pet type and the current group.
 */
using MiniJSON;
using System.Collections.Generic;
using UnityEngine;

public class PanelInvenPet : PanelInvenBase
{
    public override void Close()
    {
        // The id was captured in Init, so the change event fires only if the active pet was
        // switched while the panel was open.
        if (oldCharacterPid != G.ME.pet.pid)
        {
            G.ED.DispatchEvent(EventCreator.ChangedCPE((int)CharacterType.Pet));
        }

        base.Close();
    }

    public override void CheckTutorial()
    {
        // The pet guide needs exactly two owned pets, while the collection guide below opens for
        // two or more.
        if (G.ME.purchasedPetList.Count is 2)
        {
            TG.OpenFlowTutorial(TG.TUTO_FLOW.guideMyPet);
        }
    }

    public override void CheckTutorialCollection()
    {
        if (2 <= G.ME.purchasedPetList.Count)
        {
            TG.OpenFlowTutorial(TG.TUTO_FLOW.guideCupetCollection);
        }
    }

    public override List<DataBase> GetInvenDataList(int gid)
    {
        // The cached list is returned as is, keeping the has and isNew flags changed while the
        // panel is open.
        if (gid == curGid)
        {
            return invenDataList;
        }

        // curGid is updated before the list is built, so base-class handlers see the new group.
        curGid = gid;

        invenDataList = new List<DataBase>();

        List<DPet> dataList = GetDataList(gid);

        Data invenData = null;
        for (int i = 0; i < dataList.Count; i++)
        {
            invenData = new Data();
            invenData.has = IsExists(dataList[i].pid);
            invenData.petData = dataList[i];
            invenData.isNew = UserStorage.HasKey_NewPets(dataList[i].pid);

            invenDataList.Add(invenData);
        }

        // Level and max need the complete list, so they are set after the loop.
        SetCollectionLevelData();

        return invenDataList;
    }

    protected override int GetCurCharacterPID()
    {
        return G.ME.pet.pid;
    }

    protected override void RemoveNew(int pid)
    {
        UserStorage.DelKey_NewPets(pid);
    }

    protected override DRequestParam GetCollectionRewardParam()
    {
        DRequestParam param = new();
        param.Add("cpe", (int)CharacterType.Pet);
        param.Add("gid", curGid);

        return param;
    }

    private bool IsExists(int pid)
    {
        return -1 != G.ME.purchasedPetList.FindIndex(e => e.pid == pid);
    }

    private List<DPet> GetDataList(int gid)
    {
        List<DPet> resultList = new List<DPet>();

        RowCollection row = Singleton<TablePet>.instance.GetCollection(gid);

        DPet pet = null;
        for (int i = 0; i < row.units.Length; i++)
        {
            // Each unit id in the collection row becomes a pet record; the records then pass
            // through the table's InjectInfo and are sorted ascending by order.
            pet = new DPet(row.units[i], false);
            resultList.Add(pet);
        }

        Singleton<TablePet>.instance.InjectInfo(resultList);

        resultList.Sort((a, b) => a.order - b.order);

        return resultList;
    }

    /// <summary>
    /// Wraps one pet record; collection info is looked up by the pet's group, and the collection
    /// skill by that group and the current collection level.
    /// </summary>
    public class Data : DataBase
    {
        public DPet petData;

        public override int GetPID()
        {
            return petData.pid;
        }

        public override int GetMID()
        {
            return petData.mid;
        }

        public override int GetGID()
        {
            return petData.group;
        }

        public override int GetGrade()
        {
            return petData.grade;
        }

        public override string GetName()
        {
            return petData.name;
        }

        public override string GetDetailInfo()
        {
            return petData.descShort;
        }

        public override string GetDescGet()
        {
            return petData.descGet;
        }

        public override RowCollection GetCollectionInfo()
        {
            return Singleton<TablePet>.instance.GetCollection(petData.group);
        }

        public override RowCollectionSkill GetCollectionSkillInfo()
        {
            return Singleton<TablePet>.instance.GetCollectionSkill(petData.group, collectionLevel);
        }

        /// <summary>
        /// True for the pet the user currently has active.
        /// </summary>
        public override bool IsPlaying()
        {
            return GetPID() == G.ME.pet.pid;
        }

        public override bool IsReward()
        {
            return petData.isReward;
        }

        public override TYPE_REWARD GetRewardType()
        {
            return TYPE_REWARD.pet;
        }
    }
}
