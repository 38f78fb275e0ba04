namespace TelviLor.TMMi
{
    //用于多态操作的接口类
    public interface IMoqAny<T>
    {
        /// <summary>
        /// 获取泛型对象的方法
        /// </summary>
        T Get(T t);
    }
}
