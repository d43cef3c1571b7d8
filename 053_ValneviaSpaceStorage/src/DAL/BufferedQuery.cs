using System;
using System.Text;

namespace Valnevia.Space.Storage.DAL;

#if COMMON
public
#endif
class BufferedQuery
{
    public BufferedQuery(int maxSize, string beginOfNewQuery, Action<string> flushAction)
    {
        _maxSize = maxSize;
        _beginOfNewQuery = beginOfNewQuery;
        _flushAction = flushAction;
        _query = new StringBuilder(_beginOfNewQuery);
    }

    public void AddQuery(string q)
    {
        if (_query.Length + q.Length >= _maxSize)
        {
            _flushAction.Invoke(_query.ToString());
            _query.Clear();
            _query.Append(_beginOfNewQuery);
        }

        _query.Append(q);
    }

    public void Flush()
    {
        if (_query.Length > _beginOfNewQuery.Length)
            _flushAction.Invoke(_query.ToString());

        _query.Clear();
        _query.Append(_beginOfNewQuery);
    }
        
    public void Clear()
    {
        _query.Clear();
        _query.Append(_beginOfNewQuery);
    }

    private readonly int _maxSize;
    private readonly string _beginOfNewQuery;
    private readonly Action<string> _flushAction;
    private readonly StringBuilder _query;
}
