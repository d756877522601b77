/*
 * Wraps a Setting and runs its Merge when DoMerge is called.
 */
namespace Lorrevel
{
    
    public class MergerClient
    {
        Setting sett = null;
        public MergerClient(Setting setting)
        {
            sett = setting;
        }
        public void DoMerge()
        {
            sett.Merge();
        }


    }

}
