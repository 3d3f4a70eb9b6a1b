/*
 * Exercises three viewer helpers: bookmark storage seen through IBookmarkStorage, ViewModelBase's
 * property-change naming and its error state, and the plain and typed DelegateCommand, including
 * how each treats null, blank or wrongly typed input.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;
using GarbeLia.Viewer.Util.Engine.ReadingInfo;
using GarbeLia.Viewer.Util.ViewModel;
using Xunit;

namespace GarbeLia.Tests.Libraries
{
    public class ViewerUtil004Tests
    {
        class NullListStorage : Engine011Storage
        {
            /// <summary>
            /// Returning null here lets the test see Load turn a missing record list into an empty
            /// one.
            /// </summary>
            public override List<CompatibleAnnotation> LoadCompatibleAnnotation() => null;
        }

        [Fact]
        public void BookmarkAnnotationStorage_NullRecordListLoadsAsEmpty_AndOtherTypesReadAsGeneral()
        {
            IBookmarkStorage empty = new NullListStorage();
            Assert.Empty(empty.Load<Engine011Index>());

            var storage = new Engine011Storage();
            ((IBookmarkStorage)storage).Add(new Bookmark { BookmarkId = "x", Type = 7, Index = new Engine011Index(3) });
            // The bookmark was added with Type 7. It is stored with LastPageFlag false and loads
            // back with Type equal to BookmarkType.Bookmark.
            Assert.False(storage.Records[0].LastPageFlag);
            Assert.Equal((short)Bookmark.BookmarkType.Bookmark, ((IBookmarkStorage)storage).Load<Engine011Index>()[0].Type);
        }

        class Vm : ViewModelBase
        {
            public int Count { get; set; }
            public void Fail(string message) => Error = message;
        }

        [Fact]
        public void ViewModelBase_NamesThePropertyOfALambda_AndRejectsOtherExpressions()
        {
            var vm = new Vm();
            var names = new List<string>();
            vm.PropertyChanged += (s, e) => names.Add(e.PropertyName);

            vm.RaisePropertyChanged(() => vm.Count);
            // With object as the type argument, the int property is boxed, so the lambda body is a
            // conversion around the member access. The name must still come out as Count.
            vm.RaisePropertyChanged<object>(() => vm.Count);
            // Setting Error raises Error and then HasError. A whitespace-only message still leaves
            // HasError false.
            vm.Fail("  ");
            Assert.Equal(new[] { "Count", "Count", "Error", "HasError" }, names);
            Assert.False(vm.HasError);
            vm.Fail("bad");
            Assert.True(vm.HasError);
            // A body that is not a plain member access, here an addition, throws
            // NotSupportedException.
            Assert.Throws<NotSupportedException>(() => vm.RaisePropertyChanged(() => vm.Count + 1));
        }

        [Fact]
        public void DelegateCommand_AsksItsPredicate_AndCastsTheParameter()
        {
            bool allowed = false;
            int runs = 0, changes = 0;
            var cmd = new DelegateCommand(() => runs++, () => allowed);
            cmd.CanExecuteChanged += (s, e) => changes++;
            // CanExecute asks the predicate on every call, so flipping allowed changes the answer
            // without any other step.
            Assert.False(cmd.CanExecute(null));
            allowed = true;
            cmd.RaiseCanExecuteChanged();
            Assert.True(cmd.CanExecute(null));
            cmd.Execute(null);
            // One Execute and one RaiseCanExecuteChanged give exactly one run and one event.
            Assert.Equal((1, 1), (runs, changes));
            // With no predicate CanExecute is true, and a null action is accepted at construction.
            Assert.True(new DelegateCommand(null).CanExecute(null));

            var typed = new DelegateCommand<int>(i => runs += i, i => i > 0);
            Assert.False(typed.CanExecute(0));
            typed.Execute(5);
            // runs was 1 and Execute(5) adds 5, giving 6.
            Assert.Equal(6, runs);
            // The typed command casts its object parameter, so a string passed to an int command
            // throws InvalidCastException.
            Assert.Throws<InvalidCastException>(() => typed.Execute("5"));
        }
    }
}
