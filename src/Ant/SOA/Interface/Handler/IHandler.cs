namespace Ant.SOA.Interface.Handler
{
    /// <summary>
    /// SOA请求Handler标识
    /// </summary>
    public interface IHandler
    {
    }
}
