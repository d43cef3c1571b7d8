/*
 * When the first list box's DataContext becomes a DisplayConfigsRepositoryViewModel, the view
 * subscribes to its AddedParameters collection and stores the item count. On each change it
 * compares the counts, and only growth scrolls the list down through the list box's automation
 * scroll pattern.
 */
using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using Valnevia.Swift.ViewModel.Dialogs.Indicators;

namespace Valnevia.Swift.Wpf.View.Dialogs.DisplayConfig
{
	/// <summary>
	/// Interaction logic for EditorView.xaml
	/// </summary>
	public partial class EditorView : UserControl
	{
		/// <summary>
		/// Count seen at the last change, so removals and resets (equal or lower count) don't
		/// scroll.
		/// </summary>
		int _lastItemsCount;

		public EditorView()
		{ 
			InitializeComponent();

			firstListBox.DataContextChanged += FirstListBox_DataContextChanged;
		}

		private void FirstListBox_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{ 
			//透過判斷ListBox的DataContext 來把 ViewModel.AddedParameters.CollectionChanged 綁定到 EditorView。
			if (firstListBox.DataContext is DisplayConfigsRepositoryViewModel repository) 
			{
				repository.AddedParameters.CollectionChanged += AddedParameters_CollectionChanged;
				_lastItemsCount = repository.AddedParameters.Count;
			}

		}

		private void AddedParameters_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			int newItemsCount = ((ICollection)sender).Count;
			// Example: a count going from 3 to 4 scrolls; 4 to 3, or a replace that stays at 4,
			// doesn't.
			bool parameterAdded = newItemsCount > _lastItemsCount;
			//數量更新
			_lastItemsCount = newItemsCount;

			if (parameterAdded)
				ScrollToEnd();
		}

		private void ScrollToEnd()
		{
			IScrollProvider scrollProvider = (IScrollProvider)UIElementAutomationPeer.CreatePeerForElement(firstListBox).GetPattern(PatternInterface.Scroll);
			ScrollAmount largeIncrement = ScrollAmount.LargeIncrement;
			ScrollAmount noAmount = ScrollAmount.NoAmount;

			// Scroll(horizontal, vertical): no horizontal move and one large increment (a page)
			// down, skipped when the list can't scroll vertically.
			if (scrollProvider.VerticallyScrollable)
				scrollProvider.Scroll(noAmount, largeIncrement);
		}
	}
}
