/*
 * Mirrors the text of the inner PasswordControl into the PasswordText dependency property and
 * re-raises its PasswordChanged event to outside subscribers. IsPreviewEnabled is set by the
 * preview button handlers and by holding F12: true on press and false on release. _prevPassword is
 * a snapshot taken at construction and whenever PasswordControl_SavePassword runs, and Escape puts
 * that snapshot back into the box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Valnevia.Swift.Wpf.View.Dialogs.SpodesSecuritySettings;

public partial class PreviewPasswordBox
{
	public static readonly DependencyProperty PasswordTextProperty = DependencyProperty.Register("PasswordText", typeof(string), typeof(PreviewPasswordBox), new FrameworkPropertyMetadata(null));
	/// <summary>
	/// Default metadata value is false; the getter treats any non-bool as false.
	/// </summary>
	public static readonly DependencyProperty IsPreviewEnabledProperty = DependencyProperty.Register("IsPreviewEnabled", typeof(bool), typeof(PreviewPasswordBox), new FrameworkPropertyMetadata(false));
	
	/// <summary>
	/// Value that Escape restores; it changes only in the constructor and in
	/// PasswordControl_SavePassword.
	/// </summary>
	private string _prevPassword;
	
	public PreviewPasswordBox()
	{
		InitializeComponent();
		_prevPassword = PasswordControl.Password;
	}
	
	public bool IsPreviewEnabled
	{
		get
		{
			var prop = GetValue(IsPreviewEnabledProperty);
			return prop is bool b && b;
		}
		set => SetValue(IsPreviewEnabledProperty, value);
	}

	public string PasswordText
	{
		get => GetValue(PasswordTextProperty) as string ?? "";
		set
		{
			// The getter maps null to "", so assigning "" while the property is unset skips
			// SetValue.
			if (PasswordText != value)
			{
				SetValue(PasswordTextProperty, value);
			}
		}
	}

	private void PreviewButton_ShowPreview(object sender, EventArgs e)
	{
		IsPreviewEnabled = true;
	}

	private void PreviewButton_HidePreview(object sender, EventArgs e)
	{
		IsPreviewEnabled = false;
	}
	
	public event EventHandler<RoutedEventArgs>? PasswordChanged;

	private void PasswordControl_PasswordChanged(object sender, RoutedEventArgs e)
	{
		// PasswordText is updated before the event is raised, so handlers that read it see the new
		// text.
		PasswordText = PasswordControl.Password;
		PasswordChanged?.Invoke(sender, e);
	}

	private void PasswordControl_SavePassword(object sender, RoutedEventArgs e)
	{
		_prevPassword = PasswordControl.Password;
	}

	private void PasswordControl_KeyUpHotkeys(object sender, KeyEventArgs e)
	{
		if (e.Key == Key.Escape)
		{
			// Assigning Password raises PasswordChanged again, so PasswordText and subscribers
			// follow the restored value.
			PasswordControl.Password = _prevPassword;
		}
		
		if (e.Key == Key.F12)
		{
			IsPreviewEnabled = false;
		}
	}

	private void PasswordControl_KeyDownHotkeys(object sender, KeyEventArgs e)
	{
		// Paired with the KeyUp handler, which clears the flag, so preview lasts only while F12 is
		// held.
		if (e.Key == Key.F12)
		{
			IsPreviewEnabled = true;
		}
	}
}
