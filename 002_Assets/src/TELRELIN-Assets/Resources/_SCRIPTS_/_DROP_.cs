/*
 * Holds one drop row of up to MAX_DROP_NUMS slots, filling three parallel arrays from the current
 * row's drop_itemNN, drop_numNN and drop_probNN columns, where NN runs 01 to 20.
 */
namespace TELRELIN.GameData
{
public class _DROP_ : TELRELIN.GameData._GAMEDATA_<_DROP_>
{
    public const byte MAX_DROP_NUMS = 20;
    public const float BASE_DROP_VALUE = 1000.0f;

    public uint[] uDropItem = new uint[MAX_DROP_NUMS];
    public uint[] uDropItemNum = new uint[MAX_DROP_NUMS];
    public uint[] uDropItemProb = new uint[MAX_DROP_NUMS];

	public _DROP_(){
		for( int iup = 0; iup < MAX_DROP_NUMS; iup++ ){
			uDropItem[iup] =  GetUInt(string.Format("drop_item{0:00}",iup+1));
			uDropItemNum[iup] = GetUInt(string.Format("drop_num{0:00}",iup+1));
			uDropItemProb[iup] = GetUInt(string.Format("drop_prob{0:00}",iup+1));
		}
	}
}
}
