/*
 * Holds a character's realm, race, gender, class and shape codes and turns the class code into a
 * display name.
 */
namespace VelveVio
{
	public class CharType {
		public byte		byRealm;						// 0:Light, 1: Dark
		public byte		byRace;						// 0:하멜, 1: 아쉬르, 2: 하프웨이트
		public byte		byGander;						// 0:Male, 1: Female
		public byte		byClass;						// 0: 팔라딘, 1:랜서, 2:엣지워커, 3:거너, 4:미스틱
		public byte		byShape;

        public string ToStringClass(bool isEnglish = false)
        {
            string retVal = "none";
            // byClass 0 to 4 each map to a localized name, or to the English name when isEnglish
            // is true; any other value returns "none". For example, byClass 2 with isEnglish gives
            // "edgewalker", the same names DungeonBattleSolo uses for its timeline tracks.
            switch (byClass)
            {
                case 0:
                    if (!isEnglish)
                    {
                        retVal = "팔라딘";
                    }
                    else
                    {
                        retVal = "exiless";
                    }
                    break;

                case 1:
                    if (!isEnglish)
                    {
                        retVal = "랜서";
                    }
                    else
                    {
                        retVal = "lancer";
                    }
                    break;

                case 2:
                    if (!isEnglish)
                    {
                        retVal = "엣지워커";
                    }
                    else
                    {
                        retVal = "edgewalker";
                    }
                    break;

                case 3:
                    if (!isEnglish)
                    {
                        retVal = "거너";
                    }
                    else
                    {
                        retVal = "gunner";
                    }
                    break;

                case 4:
                    if (!isEnglish)
                    {
                        retVal = "미스틱";
                    }
                    else
                    {
                        retVal = "mystic";
                    }
                    break;
            }

            return retVal;
        }
	}
}
