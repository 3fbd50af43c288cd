/*
 * Holds one bubble record: an id, a create value, a type, and an act flag that the constructor
 * always starts as false.
 */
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
            /// <summary>
            /// The MAINFORCE names are aliases sharing the values of RED to BOMB and RED2 to BOMB2,
            /// so either name compares equal.
            /// </summary>
            NORMAL_MAINFORCE_R = RED, NORMAL_MAINFORCE_G = GREEN, NORMAL_MAINFORCE_B = BLUE, NORMAL_MAINFORCE_Y = HEAL, NORMAL_MAINFORCE_D = BOMB,
            SPECIAL_MAINFORCE_R = RED2, SPECIAL_MAINFORCE_G = GREEN2, SPECIAL_MAINFORCE_B = BLUE2, SPECIAL_MAINFORCE_Y = HEAL2, SPECIAL_MAINFORCE_D = BOMB2,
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
