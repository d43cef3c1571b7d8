/*
 * Declares two ContentControl subclasses, GenericEditorWrapperOfListView and
 * GenericEditorWrapperOfSingleView, whose constructors only call InitializeComponent to build
 * their XAML content.
 */
using System.Windows.Controls;

namespace Valnevia.Swift.Wpf.View.Dialogs.GenericRepo
{
	public partial class GenericEditorWrapperOfListView : ContentControl
	{ 
		public GenericEditorWrapperOfListView() { 
			this.InitializeComponent(); 
		} 
	}

	public partial class GenericEditorWrapperOfSingleView : ContentControl
	{ 
		public GenericEditorWrapperOfSingleView() { 
			this.InitializeComponent(); 
		} 
	}
}
