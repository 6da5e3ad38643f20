namespace telraRa.Biz
{
    public class telraRaBase01
    {
        /// <summary>
        /// 自動遞增的系統編號
        /// </summary>
        public int getSystemNo(int tmpDefault_Year)
        {
            telraRa.DAT.telraRa01 TmpCls = new telraRa.DAT.telraRa01();
            // The year goes to the data layer unchanged and unchecked.
            return TmpCls.getSystemNo(tmpDefault_Year);
        }
    }
}
