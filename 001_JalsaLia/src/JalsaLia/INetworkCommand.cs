using System.Data;

namespace Talsaro.App.Common
{
    /// <summary>
    /// 장비 검색 인터페이스
    /// </summary>
    public interface INetworkCommand
    {
        /// <summary>
        /// 접속 가능여부
        /// </summary>
        /// <returns></returns>
        ConnectResultEnum CanConnect();

        /// <summary>
        /// 검색 대상 호스트(ex:IP또는 URL)
        /// </summary>
        string HostName 
        { 
            // Callers set the host before CanConnect or SearchHost, but nothing in this contract
            // enforces that order.
            get;
            set;
        }

        /// <summary>
        /// 장비 검색 타임아웃
        /// </summary>
        int Timeout
        {
            // The unit of Timeout is left to each implementation.
            get;
            set;
        }

        /// <summary>
        /// 호스트 검색
        /// </summary>
        /// <param name="table">호스트 검색 결과 Table</param>
        /// <returns>호스트 검색 결과 Table</returns>
        DataTable SearchHost(DataTable table);

    }
}
