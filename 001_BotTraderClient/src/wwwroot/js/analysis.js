// Analysis result: a group's button opens and closes the spoiler its data-id names.
document.addEventListener('click', function (event) {
    var button = event.target.closest('.addanalysys__group__btn');
    if (!button) {
        return;
    }
    var spoiler = document.querySelector(button.dataset.id);
    spoiler.style.display = spoiler.style.display === 'none' ? '' : 'none';
});
