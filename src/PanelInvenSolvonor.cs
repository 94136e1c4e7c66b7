/*
 * Fills the inventory panel with Solvonor cars, following the same steps as the pet panel but
 * against the car table, the purchased car list and the car new-keys in local storage. A group's
 * cars come from its collection row sorted by order, each item is marked owned and new, and the
 * list is cached under curGid until another group is requested. Closing dispatches a change event
 * for the Solvonor type when the active car differs from the one at open time. Unlike pets, car
 * items also expose a unique skill description and icon.
 */
using MiniJSON;
using System.Collections.Generic;
using UnityEngine;

public class PanelInvenSolvonor : PanelInvenBase
{
    public override void Close()
    {
        // Compared with the id captured in Init, so the event fires only for a switch made while
        // the panel was open.
        if (oldCharacterPid != G.ME.car.pid)
        {
            G.ED.DispatchEvent(EventCreator.ChangedCPE((int)CharacterType.Solvonor));
        }

        base.Close();
    }

    public override void CheckTutorial()
    {
        // The Solvonor guide opens at exactly two owned cars; the collection guide below opens at
        // two or more.
        if (G.ME.purchasedCarList.Count is 2)
        {
            TG.OpenFlowTutorial(TG.TUTO_FLOW.guideMySolvonor);
        }
    }

    public override void CheckTutorialCollection()
    {
        if (2 <= G.ME.purchasedCarList.Count)
        {
            TG.OpenFlowTutorial(TG.TUTO_FLOW.guideSolvonorCollection);
        }
    }

    public override List<DataBase> GetInvenDataList(int gid)
    {
        // Returns the cached list so flags changed in this panel are kept.
        if (gid == curGid)
        {
            return invenDataList;
        }

        // Set before building so handlers using curGid see the group now loaded.
        curGid = gid;

        invenDataList = new List<DataBase>();

        List<DCar> dataList = GetDataList(gid);

        Data invenData = null;
        for (int i = 0; i < dataList.Count; i++)
        {
            invenData = new Data();
            invenData.has = IsExists(dataList[i].pid);
            invenData.solvonorData = dataList[i];
            invenData.isNew = UserStorage.HasKey_NewCars(dataList[i].pid);

            invenDataList.Add(invenData);
        }

        // Run after the loop because level and max count the whole group.
        SetCollectionLevelData();

        return invenDataList;
    }

    protected override int GetCurCharacterPID()
    {
        return G.ME.car.pid;
    }

    protected override void RemoveNew(int pid)
    {
        UserStorage.DelKey_NewCars(pid);
    }

    protected override DRequestParam GetCollectionRewardParam()
    {
        // The request names the character type and the current group for the server reward claim.
        DRequestParam param = new();
        param.Add("cpe", (int)CharacterType.Solvonor);
        param.Add("gid", curGid);

        return param;
    }

    /// <summary>
    /// Owned means the id appears in the user's purchased car list.
    /// </summary>
    private bool IsExists(int pid)
    {
        return -1 != G.ME.purchasedCarList.FindIndex(e => e.pid == pid);
    }

    private List<DCar> GetDataList(int gid)
    {
        List<DCar> resultList = new List<DCar>();

        RowCollection row = Singleton<TableCar>.instance.GetCollection(gid);

        DCar car = null;
        for (int i = 0; i < row.units.Length; i++)
        {
            // Each unit id in the row becomes a car record; the records then go through the
            // table's InjectInfo and are sorted ascending by order.
            car = new DCar(row.units[i], false);
            resultList.Add(car);
        }

        Singleton<TableCar>.instance.InjectInfo(resultList);

        resultList.Sort((a, b) => a.order - b.order);

        return resultList;
    }

    /// <summary>
    /// Wraps one car record; collection info and skill are looked up by the car's group, the skill
    /// also by the current collection level.
    /// </summary>
    public class Data : DataBase
    {
        public DCar solvonorData;

        public override int GetPID()
        {
            return solvonorData.pid;
        }

        public override int GetMID()
        {
            return solvonorData.mid;
        }

        public override int GetGID()
        {
            return solvonorData.group;
        }

        public override int GetGrade()
        {
            return solvonorData.grade;
        }

        public override string GetName()
        {
            return solvonorData.name;
        }

        public override string GetDetailInfo()
        {
            return solvonorData.descShort;
        }

        public override string GetDescGet()
        {
            return solvonorData.descGet;
        }

        public override RowCollection GetCollectionInfo()
        {
            return Singleton<TableCar>.instance.GetCollection(solvonorData.group);
        }

        public override RowCollectionSkill GetCollectionSkillInfo()
        {
            return Singleton<TableCar>.instance.GetCollectionSkill(solvonorData.group, collectionLevel);
        }

        public override bool IsPlaying()
        {
            return GetPID() == G.ME.car.pid;
        }

        public override bool IsReward()
        {
            return solvonorData.isReward;
        }

        public override TYPE_REWARD GetRewardType()
        {
            return TYPE_REWARD.car;
        }

        /// <summary>
        /// Overrides the empty base default with the car's long description and ability icon.
        /// </summary>
        public override string GetUniqueSkillDesc()
        {
            return solvonorData.descLong;
        }

        public override string GetUniqueSkillIconName()
        {
            return solvonorData.abIcon;
        }
    }
}
