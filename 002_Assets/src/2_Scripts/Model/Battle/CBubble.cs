namespace TELRELIN.Battle
{
    public class CBubble
    {
        public enum BubbleType : byte
        {
            NONE = 0,
            RED = 1,
            GREEN = 2,
            BLUE = 3,
            HEAL = 4,
            BOMB = 5,
            RED2 = 6,
            GREEN2 = 7,
            BLUE2 = 8,
            HEAL2 = 9,
            BOMB2 = 10,
        }

        public int id;
        public int create;
        public BubbleType type;
        public bool bAct;

        public CBubble(int t_id, int t_create, BubbleType t_type)
        {
            id = t_id;
            create = t_create;
            type = t_type;
            bAct = false;
        }
    }
}
