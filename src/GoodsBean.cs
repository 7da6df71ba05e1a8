using System.Collections.Generic;

    /// <summary>
    /// Reward record holding a prototype id, a count and the prototype looked up for that id.
    /// </summary>
    public class GoodsBean
    {
        public int pid;
        public int num;
        public BasePrototype basePrototype;
        /// <summary>
        /// Unlike the dictionary constructor, this one keeps a null prototype when the id is
        /// unknown. num left out is 0: a drop shown by id only, with no count (the PVE drop lists).
        /// </summary>
        public GoodsBean(int pid, int num = 0)
        {
            Pid = pid; Num = num;
            basePrototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(Pid);
        }
        public GoodsBean(Dictionary<string, object> dicData)
        {
            pid = int.Parse(dicData["pid"].ToString());
            num = int.Parse(dicData["num"].ToString());
            basePrototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(Pid);
            // An unknown pid falls back to prototype 10009999, so basePrototype is non-null unless
            // that lookup fails too.
            if (basePrototype == null)
            {
                basePrototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(10009999);
            }
        }
        /// <summary>
        /// Leaves pid and num at 0 and basePrototype null.
        /// </summary>
        public GoodsBean() { }

        public int Pid
        {
            get { return pid; }
            private set { pid = value; }
        }
        public int Num
        {
            get { return num; }
            private set { num = value; }
        }

        public static GoodsBean GetGoodsBean(Dictionary<string, object> dicData)
        {
            return new GoodsBean(dicData);
        }

        public override string ToString()
        {
            return string.Format("[GoodsBean: Pid={0}, Num={1}]", Pid, Num
                );
        }
    }
