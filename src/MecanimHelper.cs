using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Клас для полегшення роботи з Mecanim.
// Необхідна реалізація повторів в Super Sprint (Finit Animation)

public class MecanimHelper : MonoBehaviour {

	// Mecanim helper instance
	private static MecanimHelper instance;
	
	// Get instance
	public static MecanimHelper Instance() {
		// Якщо немає екземпляру, треба його створити.
		if (instance == null) {

			// Створюємо об'єкт з назвою "MecanimHelper" та одразу отримуємо його компонент MecanimHelper
			MecanimHelper helper = (new GameObject("MecanimHelper", typeof(MecanimHelper))
				.GetComponent<MecanimHelper>());

			// Запускаємо функцію, яка присвоює значення моєму статичному змінному
			helper.Awake();

			// Повернемо наш екземпляр нашому користувачу
			return helper;

		}

		// Повертає унікальний екземпляр
		return instance;
	}

	// Prepare instance
	void Awake() {
		// Instance() also calls this directly after creating the object, so the static field is
		// set before any coroutine is started on it.
		instance = this;
	}

	// Встановлює анімацію на одний раз (автоматично встановить назад)
	public static void SetFinitAnimation(Animator animator, string _name) {
		// Переадресовуємо на перегрузку функції
		SetFinitAnimation(animator, _name, true);
	}

	// Встановлює анімацію на одний раз (автоматично встановить назад)
	public static void SetFinitAnimation(Animator animator, string _name, bool _value) {
		// Якщо екземпляру ще немає, створюємо його
		if (instance == null) {
			// Creates the helper object; the coroutine below runs on it, so it keeps going even if
			// the animator's own object is disabled.
			Instance();
		}

		// Передаємо заначенні в анімацію
		animator.SetBool(_name, _value);

		// Видозмінена анімація
		AnimToSet localAnimToSet;
		localAnimToSet.animator = animator;
		localAnimToSet.name = _name;
		// Stored inverted: with the default value true, the parameter is true for 0.1 seconds and
		// then reset to false.
		localAnimToSet.boolValue = !_value;

		// Включаємо корутін
		instance.StartCoroutine(instance.ChangeAnimState(localAnimToSet, 0.1f));
	}

	// Встановлює анімацію на одний раз (автоматично встановить назад)
	public static void SetFinitAnimation(Animator animator, string _name, bool _value, float delay) {
		// Якщо екземпляру ще немає, створюємо його
		if (instance == null) {
			Instance();
		}

		// Передаємо заначення в анімацію
		animator.SetBool(_name, _value);

		// Видозмінена анімація
		AnimToSet localAnimToSet;
		localAnimToSet.animator = animator;
		localAnimToSet.name = _name;
		// Same reset as above, but after the given delay. The delay is in scaled seconds, so
		// Time.timeScale stretches it.
		localAnimToSet.boolValue = !_value;

		// Включаємо корутін
		instance.StartCoroutine(instance.ChangeAnimState(localAnimToSet, delay));
	}

	// Install animation event
	public static void SetAnimationEvent(AnimationEvent animationEvent) {
		// Start coroutine
		Instance().StartCoroutine(Instance().ApplyEvent(animationEvent));
	}
	
	// Make event
	IEnumerator ApplyEvent(AnimationEvent animationEvent) {
		// Wait for time
		yield return new WaitForSeconds(animationEvent.delay);
		
		// Send message
		animationEvent.go.BroadcastMessage(animationEvent.functionName);
	}
	
	// Корутін - виконує функцію через певний час
	IEnumerator ChangeAnimState(AnimToSet animToSet, float time) {
		// Чекаємо певний проміжок часу
		yield return new WaitForSeconds(time);

		// Якщо вказівник не нульовий (анімація присутня), передаємо дані
		if (animToSet.animator != null) {
			// A destroyed Animator compares equal to null here, so an object removed during the
			// wait is skipped.
			animToSet.animator.SetBool(animToSet.name, animToSet.boolValue);
		}
	}
}
