/*
 * Unit tests for small base pieces: the pub/sub id hash, labelled value ranges, a numeric up-down
 * view model, and the executor that calls repository methods by their contract names. The nested
 * Repository keeps its own list of items, so calls made through the executor can be checked
 * directly on that list.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using Valnevia.Controls.ViewModel;
using Valnevia.Data.PubSub;
using Valnevia.Data.Storage.Interfaces.Context;
using Valnevia.Data.Storage.Interfaces.Reflection.Executors;
using Xunit;

namespace Base.Tests;

public class ControlsAndExecutorTests
{
    [Fact]
    public void PubSubHash_IsTheOrderFreeSumOfIdBytes()
    {
        // Of this Guid's sixteen bytes, one holds 1 and one holds 2 and the rest are zero, so its
        // byte sum, and so its hash, is 3.
        var a = Guid.Parse("01000000-0000-0000-0000-000000000002");
        var b = Guid.NewGuid();
        Assert.Equal(3, a.CalculateHash());
        Assert.Equal(PubSubUtils.CalculateHash(new[] { a, b }), PubSubUtils.CalculateHash(new[] { b, a }));
        // The set hash is the sum of the single hashes, so swapping the order changes nothing and
        // an empty set gives 0.
        Assert.Equal(3 + b.CalculateHash(), PubSubUtils.CalculateHash(new[] { a, b }));
        Assert.Equal(0, PubSubUtils.CalculateHash(Array.Empty<Guid>()));
    }

    [Fact]
    public void ValueRange_LabelsOnlyValuesInsideItsInclusiveBounds()
    {
        // The label for 4 is dropped because it lies outside the bounds 1..3, so only keys 1 and 3
        // remain.
        var range = new ValueRange(1, 3).With(1, "one").With(3, "three").With(4, "four");
        Assert.Equal(new[] { 1, 3 }, range.StringValueFromNumber.Keys.OrderBy(k => k));
        Assert.True(range.IsBelongRange(3));
        Assert.False(range.IsBelongRange(0));
        Assert.True(new ValueRange(5, 5).IsBelongRange(5));
        Assert.Throws<ArgumentException>(() => new ValueRange(4, 3));
    }

    [Fact]
    public void NumericUpDownRangeViewModel_UpdateValueDoesNotCountAsAUserChange()
    {
        var vm = new NumericUpDownRangeViewModel("tariff", new[] { new ValueRange(1, 4) });
        var byUser = new List<int>();
        var notified = 0;
        vm.ValueChangedByUser += (_, v) => byUser.Add(v);
        vm.PropertyChanged += (_, e) => { if (e.PropertyName == nameof(vm.Value)) notified++; };
        // UpdateValue changes the value and raises PropertyChanged but not ValueChangedByUser. The
        // second assignment of 3 changes nothing, so there are two notifications and one user
        // change.
        vm.UpdateValue(2);
        vm.Value = 3;
        vm.Value = 3;
        Assert.Equal(3, vm.Value);
        Assert.Equal(new[] { 3 }, byUser);
        Assert.Equal(2, notified);
    }

    public class Item { public int Id { get; set; } }

    class Repository : RepositoryBase<Item>
    {
        public readonly List<Item> Items = new();
        public override void Add(Item item) { base.Add(item); Items.Add(item); }
        public override IReadOnlyList<Item> Find(Expression<Func<Item, bool>> expression) => Items.Where(expression.Compile()).ToList();
        /// <summary>
        /// The override finds its PropertyInfo by casting the setter's body, so it only works for a
        /// plain property access such as i =&gt; i.Id.
        /// </summary>
        public override void Update<TMember>(Expression<Func<Item, bool>> itemSelector, Expression<Func<Item, TMember>> setSelector, TMember value)
        {
            base.Update(itemSelector, setSelector, value);
            var property = (PropertyInfo)((MemberExpression)setSelector.Body).Member;
            foreach (var item in Items.Where(itemSelector.Compile())) property.SetValue(item, value);
        }
    }

    [Fact]
    public void Executor_CallsMethodsByContractTagIncludingOverrides()
    {
        var repo = new Repository();
        // The contract name "Add" has to reach this override, because GetAll is then expected to
        // return exactly the item with Id 7.
        Executor.ExecByContractMethodName(typeof(Repository), repo, "Add", new object[] { new Item { Id = 7 } });
        var all = (IReadOnlyList<Item>)Executor.ExecByContractMethodName(typeof(Repository), repo, "GetAll", Array.Empty<object>());
        Assert.Equal(7, Assert.Single(all).Id);
        // FillAssociations with the name "Owner" gives an empty array for this item type.
        Assert.Empty((Item[])Executor.ExecByContractMethodName(typeof(Repository), repo, "FillAssociations", new object[] { all, "Owner" }));
    }

    [Fact]
    public void Executor_ClosesTheGenericTargetFieldUpdateFromItsArguments()
    {
        var repo = new Repository();
        repo.Add(new Item { Id = 7 });
        Expression<Func<Item, bool>> which = i => i.Id == 7;
        Expression<Func<Item, int>> field = i => i.Id;
        // The arguments close Update<TMember> with TMember = int, and the override then changes Id
        // from 7 to 8.
        Executor.ExecByContractMethodName(typeof(Repository), repo, "UpdateTargetField", new object[] { which, field, 8 });
        Assert.Equal(8, repo.Items.Single().Id);
    }

    [Fact]
    public void Executor_ReportsMissingTagsAndTheMethodsOwnArgumentErrors()
    {
        var repo = new Repository();
        Assert.Throws<MissingMethodException>(() => Executor.ExecByContractMethodName(typeof(Repository), repo, "Nope", Array.Empty<object>()));
        // The second call with the same unknown name fails in the same way.
        Assert.Throws<MissingMethodException>(() => Executor.ExecByContractMethodName(typeof(Repository), repo, "Nope", Array.Empty<object>()));
        // An error thrown inside the called method reaches the caller wrapped by reflection, with
        // the method's own ArgumentException as the inner exception.
        var e = Assert.Throws<TargetInvocationException>(() => Executor.ExecByContractMethodName(typeof(Repository), repo, "AddMany", new object[] { new List<Item>() }));
        Assert.IsType<ArgumentException>(e.InnerException);
        Assert.Throws<ArgumentNullException>(() => Executor.ExecByContractMethodName(typeof(Repository), repo, " ", Array.Empty<object>()));
    }
}
