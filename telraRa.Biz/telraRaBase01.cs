namespace telraRa.Biz
{
    public class telraRaBase01
    {
        /// <summary>
        /// 自動遞增的系統編號
        /// </summary>
        public int getSystemNo(int tmpDefault_Year)
        {
            // Creates a new data-layer telraRa01 on each call and returns its result for the given
            // year.
            return new telraRa.DAT.telraRa01().getSystemNo(tmpDefault_Year);
        }
    }
}
